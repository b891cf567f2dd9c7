/*
 * Makes a target's child blocks hop in a ripple that spreads from a landing point. Start collects
 * the direct children that have no ParticleSystem. OnLanding sorts them nearest first and starts a
 * DOTween hop on each, with a small random delay that grows down the list.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace TheDrop
{
    public class TargetBounce : MonoBehaviour
    {
        #region Public Methods

        #endregion

        #region Protected Methods

        protected void Start()
        {
            foreach (Transform child in this.transform)
            {
                // Add all blocks except particles to our list
                if (child.GetComponent<ParticleSystem>() == null)
                {
                    m_Blocks.Add(child);
                }
            }
        }

        public void OnLanding(Vector3 landingPos)
        {
            OrderList(landingPos);
            BounceList();
        }
        protected void OrderList(Vector3 landingPos)
        {
            m_Blocks.Sort(delegate (Transform c1, Transform c2)
            {
                // Squared distances sort in the same order as true distances and need no square
                // root.
                return (landingPos - c1.transform.position).sqrMagnitude.CompareTo((landingPos - c2.transform.position).sqrMagnitude);
            });
        }

        protected void BounceList()
        {
            m_Delay = 0f;
            float distance = m_Magnitude;

            for (int i = 0; i < m_Blocks.Count; i++)
            {
                // Each block rises m_Magnitude over 0.15 s and the second Yoyo loop brings it
                // back, 0.3 s in all; the peak is measured from the block's position when the
                // tween is created.
                m_Blocks[i].transform.DOMoveY(m_Blocks[i].position.y + distance, 0.15f).SetDelay(m_Delay).SetLoops(2, LoopType.Yoyo).SetEase(Ease.Flash);
                // Delays accumulate, so with ten blocks the farthest starts between 0.009 and
                // 0.036 s after the nearest.
                m_Delay += Random.Range(0.001f, 0.004f);
            }
        }
        #endregion
        #region Private Methods

        #endregion

        #region Properties
        [SerializeField]
        protected float m_Magnitude = 1f;

        protected float m_Timer;
        protected float m_Delay;
        protected List<Transform> m_Blocks = new List<Transform>();

        #endregion
    }
}
