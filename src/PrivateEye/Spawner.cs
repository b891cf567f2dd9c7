/*
 * Base for spawners that, in Start, choose how many targets to create, let the subclass supply
 * spawn points, and then create every target at once on sampled points. Targets are later handed
 * out one at a time through GetNewTarget. Leftover spawn points can be lent to other spawners
 * through GetOpenSpawnPoint, which draws from the same sampler that placed the targets.
 */
using UnityEngine;
using Framework;


namespace PrivateEye
{
    public abstract class Spawner : MonoBehaviour
    {        
        [SerializeField]
        protected RandomObjectSelector m_selection;
        [SerializeField]
        protected int m_minSpawns;
        [SerializeField]
        protected int m_maxSpawns;

        protected SpawnPoint[] m_spawnPoints;
        protected PhotoTarget[] m_targets;
        protected RandomSampler m_targetIndices;
        protected RandomSampler m_spawnIndices;

        public int remaining { get; protected set; }

        protected void Start()
        {
            // Unity's integer Range excludes the maximum, so min 2 and max 5 gives 2, 3 or 4
            // targets.
            remaining = UnityEngine.Random.Range(m_minSpawns, m_maxSpawns);
            m_targets = new PhotoTarget[remaining];
            m_targetIndices = new RandomSampler(0, m_targets.Length);

            SetSpawnPoints();
            // Created after SetSpawnPoints because its size comes from the array the subclass has
            // just filled.
            m_spawnIndices = new RandomSampler(0, m_spawnPoints.Length);

            SpawnAll();
        }

        protected abstract void SetSpawnPoints();

        protected void SpawnAll()
        {
            for (int i = 0; i < remaining; ++i)
            {
                PhotoTarget target = m_spawnPoints[m_spawnIndices.Next()].Spawn(m_selection.Select()).GetComponent<PhotoTarget>();
                m_targets[i] = target;
            }
        }

        public SpawnPoint GetOpenSpawnPoint()
        {
            if (m_spawnIndices.sizeRemaining > 0)
                return m_spawnPoints[m_spawnIndices.Next()];

            return null;
        }

        public PhotoTarget GetNewTarget()
        {
            --remaining;
            return m_targets[m_targetIndices.Next()];
        }
    }
}
