/*
 * Builds the spawn point list by joining, in array order, the points that each assigned SpawnGroup
 * chose in its Awake, which Unity runs before this spawner's Start.
 */
using System.Collections.Generic;
using UnityEngine;
using Framework;

namespace PrivateEye
{
    public class GroupSpawner : Spawner
    {
        [SerializeField]
        private SpawnGroup[] m_groups;

        protected override void SetSpawnPoints()
        {
            List<SpawnPoint> points = new List<SpawnPoint>();
            for (int i = 0; i < m_groups.Length; ++i)
                points.AddRange(m_groups[i].spawnPoints);

            m_spawnPoints = points.ToArray();
        }
    }
}
