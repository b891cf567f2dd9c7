// Stand-in for the SplineKitPro spline animator: while enabled it moves its object along the child
// points of SplineGameObject, in order, at its speed, and stops at the last one.
using UnityEngine;

namespace SplineKitPro
{
    public class SKSplineAnimator : MonoBehaviour
    {
        public GameObject SplineGameObject;
        public float speed = 1f;
        int m_next;

        void Update()
        {
            if (SplineGameObject == null || m_next >= SplineGameObject.transform.m_children.Count)
                return;
            Vector3 target = SplineGameObject.transform.m_children[m_next].position, d = target - transform.position;
            float step = speed * Time.deltaTime;
            if (d.magnitude <= step)
            {
                transform.position = target;
                m_next++;
            }
            else
                transform.position += d.normalized * step;
        }
    }
}
