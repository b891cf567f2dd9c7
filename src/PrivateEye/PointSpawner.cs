/*
 * Uses the inspector-assigned SpawnPoint array itself as the spawn points, so both fields refer to
 * one array.
 */
using UnityEngine;
using Framework;

namespace PrivateEye
{
    public class PointSpawner : Spawner
    {
        [SerializeField]
        private SpawnPoint[] m_SpawnPoints;

        protected override void SetSpawnPoints()
        {
            m_spawnPoints = m_SpawnPoints;
        }
    }
}
