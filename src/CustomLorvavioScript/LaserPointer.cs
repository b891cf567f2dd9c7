/*
 * Draws a laser as a line with a fixed number of points, starting at an origin and running along
 * this object's forward axis. The line stops at the first collider in the hit mask. It starts
 * hidden, and Active toggles its visibility.
 */
using UnityEngine;


namespace CustomLorvavioScript
{
    public class LaserPointer : MonoBehaviour
    {
	protected int valueSegmentCount;

        [SerializeField] protected LineRenderer m_LineRenderer;
        [SerializeField] protected int m_SegmentCount;
        [SerializeField] protected int m_SegmentScale;

        [SerializeField] protected LayerMask m_HitMask;

        [SerializeField] protected Transform m_LaserOrigin;

        void OnEnable ()
        {
            // The line needs one position per segment, because LateUpdate writes indices 0 through
            // m_SegmentCount minus one.
            m_LineRenderer.positionCount = m_SegmentCount;
        }

        public void Active(bool value)
        {
            m_LineRenderer.enabled = value;
        }

        void Start()
        {
            valueSegmentCount = m_SegmentCount;
            Active(false);
        }

        void LateUpdate()
        {
            var laserPos = m_LaserOrigin.transform.position;

            m_LineRenderer.SetPosition(0, laserPos);
            for (int i = 1; i < m_SegmentCount; i++)
            {
                // Each segment is m_SegmentScale times the fixed timestep long; for example, 10
                // times 0.02 gives 0.2 units.
                float scale = m_SegmentScale * Time.fixedDeltaTime;
                var testPos = laserPos + transform.forward * scale;

                RaycastHit hit;
                if (Physics.Linecast(laserPos, testPos, out hit, m_HitMask))
                {
                    // All remaining points collapse onto the hit point, so the line visibly ends
                    // there.
                    for (int j = i; j < m_SegmentCount; j++)
                    {
                        m_LineRenderer.SetPosition(j, hit.point);
                    }
                    laserPos = hit.point;
                    return;
                }
                else
                {
                    m_LineRenderer.SetPosition(i, testPos);
                }

                laserPos = testPos;
            }
        }
    }
}
