/*
 * Places its targets on open spawn points taken from other spawners instead of points of its own.
 * It waits one frame before running the base setup, then claims one open point per target from the
 * listed spawners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Framework;

namespace PrivateEye
{
    public class MetaSpawner : Spawner
    {
        [SerializeField]
        private Spawner[] m_spawners;

        /// <summary>
        /// Waiting one frame lets the listed spawners run their own Start first, so their spawn
        /// samplers exist when GetOpenSpawnPoint is called.
        /// </summary>
        private IEnumerator Start()
        {
            yield return null;
            base.Start();
        }

        protected override void SetSpawnPoints()
        {
            m_spawnPoints = new SpawnPoint[remaining];
            for (int i = 0; i < remaining; ++i)
            {
                SpawnPoint point = null;
                // Starts at a random spawner and wraps around, so with 3 spawners and a start
                // index of 2 the order is 2, 0, 1.
                int index = UnityEngine.Random.Range(0, m_spawners.Length);
                for (int j = 0; j < m_spawners.Length; ++j)
                {
                    int spawnerIndex = (index + j) % m_spawners.Length;
                    point = m_spawners[spawnerIndex].GetOpenSpawnPoint();
                    if (point) break;
                }

                if (point)
                    m_spawnPoints[i] = point;
                else
                    return;
            }
        }
    }
}
