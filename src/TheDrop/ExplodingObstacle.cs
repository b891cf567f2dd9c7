/*
 * On the first collision with an object tagged Player, pushes nearby rigidbodies outward with an
 * explosion force and then destroys itself. The attachment object is detached first, so it falls
 * under physics and is removed a second later instead of going with the obstacle. m_Exploded stops
 * further contacts that arrive before the destroy takes effect from exploding again.
 */
using UnityEngine;

namespace TheDrop
{
    public class ExplodingObstacle : MonoBehaviour
    {
        #region Public Methods

        #endregion

        #region Protected Methods

        protected void OnCollisionEnter(Collision col)
        {
            if (col.gameObject.tag == "Player" && !m_Exploded)
            {
                m_Exploded = true;

                UnparentAttachment();
                Collider[] colliders = Physics.OverlapSphere(transform.position, m_ExplosionRadius);
                foreach (Collider c in colliders)
                {
                    // Colliders on the RagDoll layer are skipped, as are those without a Rigidbody
                    // on the same GameObject.
                    if (c.GetComponent<Rigidbody>() != null &&
                        c.gameObject.layer != LayerMask.NameToLayer("RagDoll"))
                    {
                        // Force falls off with distance to zero at m_ExplosionRadius, and
                        // m_UpwardForce raises the apparent explosion point so objects are also
                        // thrown upward.
                        c.GetComponent<Rigidbody>().AddExplosionForce(m_ExplosionForce, transform.position, m_ExplosionRadius, m_UpwardForce);
                    }
                }

                Destroy(this.gameObject);
            }
        }

        protected void UnparentAttachment()
        {
            // m_Attachments must be assigned and carry a Rigidbody; unparenting it keeps the
            // obstacle's Destroy from taking it along.
            m_Attachments.transform.parent = null;
            m_Attachments.GetComponent<Rigidbody>().isKinematic = false;

            Destroy(m_Attachments, 1f);
        }
        #endregion

        #region Private Methods

        #endregion

        #region Properties

        [SerializeField]
        protected float m_ExplosionRadius = 4f;
        [SerializeField]
        protected float m_ExplosionForce = 1000f;
        [SerializeField]
        protected float m_UpwardForce = 10f;
        [SerializeField]
        protected GameObject m_Attachments;
        protected bool m_Exploded = false;

        #endregion
    }
}
