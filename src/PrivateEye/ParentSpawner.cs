/*
 * Uses every SpawnPoint found on this object and its children.
 */
using UnityEngine;
using Framework;

namespace PrivateEye
{
    public class ParentSpawner : Spawner
    {
        protected override void SetSpawnPoints()
        {
            m_spawnPoints = GetComponentsInChildren<SpawnPoint>();
        }
    }
}
