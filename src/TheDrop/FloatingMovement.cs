/*
 * Bobs the object around the position it had at Start, driving x and y with sine waves of time
 * while z is left to anything else that moves it. Each instance draws random factors in Start, so
 * a group of them drifts out of step.
 */
using UnityEngine;

namespace TheDrop
{
    public class FloatingMovement : MonoBehaviour
    {
        #region Public Methods

        #endregion

        #region Protected Methods

        protected void Start()
        {
            m_OriginalPos = transform.position;
            // The serialized amplitude becomes the upper bound of a random one, e.g. 1 gives a
            // value between 0.25 and 1.
            m_Amplitude = Random.Range(0.25f, m_Amplitude);
            m_RandA = Random.Range(0.5f, 1.8f);
            m_RandB = Random.Range(0.5f, 1.8f);
            m_RandC = Random.Range(0.5f, 1.8f);
        }

        protected void Update()
        {
            // x uses its own random speed and amplitude factors while y uses the base ones, so the
            // path loops rather than running in a line; with speed 10 and m_RandA 1.5, x repeats
            // about every 0.42 s (2π/15) against y's 0.63 s.
            float x = Offset(m_OriginalPos.x, m_Speed * m_RandA, m_Amplitude * m_RandC);
            float y = Offset(m_OriginalPos.y, m_Speed, m_Amplitude);
            transform.position = new Vector3(x, y, transform.position.z);
        }

        protected float Offset(float vector, float speed, float amplitude)
        {
            return vector + amplitude * Mathf.Sin(speed * Time.time);
        }
        #endregion

        #region Private Methods

        #endregion

        #region Properties

        [SerializeField]
        protected float m_Amplitude;

        [SerializeField]
        protected float m_Speed = 10f;    

        protected Vector3 m_OriginalPos;
        protected float m_RandA;
        protected float m_RandB;
        protected float m_RandC;

        #endregion
    }
}
