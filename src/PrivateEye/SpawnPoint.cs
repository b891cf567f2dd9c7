/*
 * Marks a place where a target prefab is created, using one or more SpawnStates that give
 * different local offsets and an optional starting animation. Spawn picks one state at random per
 * call, and the editor gizmos draw every state so each one can be placed by eye.
 */
using UnityEngine;
using Framework;

namespace PrivateEye
{
    public class SpawnPoint : MonoBehaviour
    {
        [System.Serializable]
        public class SpawnState
        {
            public Vector3 positionOffset;
            public Vector3 rotationOffset;
            public string animation;
        }

        [SerializeField]
        private SpawnState[] m_states = new SpawnState[1];
        private const float kHeight = 0.23f;
        private const float kDepth = 0.12f;
        private Vector3 m_scale = new Vector3(kDepth, kHeight, kDepth);

        private void OnDrawGizmos()
        {
            foreach (SpawnState state in m_states)
                DrawSpawn(state);
        }

        private void DrawSpawn(SpawnState state)
        {
            Vector3 pos = transform.position + state.positionOffset;
            Quaternion rot = transform.rotation * Quaternion.Euler(state.rotationOffset);

            // Draw direction
            Gizmos.matrix = Matrix4x4.TRS(pos, rot, Vector3.one);
            Gizmos.color = Color.green;
            Gizmos.DrawRay(Vector3.zero, Vector3.forward * 0.24f);

            // Draw shape
            Gizmos.color = Color.cyan;
            // The cube is raised by half its height so its base sits on the spawn position instead
            // of its centre.
            Gizmos.DrawWireCube(Vector3.up * (kHeight * 0.5f), m_scale);
        }

        public GameObject Spawn(GameObject prefab)
        {
            SpawnState state = m_states[UnityEngine.Random.Range(0, m_states.Length)];
            GameObject gameObject = GameObject.Instantiate(prefab);
            // Copying the prefab name keeps Unity's "(Clone)" suffix off the instance.
            gameObject.name = prefab.name;
            gameObject.transform.parent = transform;
            gameObject.transform.localRotation = Quaternion.Euler(state.rotationOffset);
            gameObject.transform.localPosition = state.positionOffset;

            // An empty animation string leaves the prefab's default animation; otherwise the state
            // is also stored on any PhotoTarget.
            if (state.animation.Length > 0)
            {
                Uno.AnimationController control = gameObject.GetComponent<Uno.AnimationController>();
                PhotoTarget target = gameObject.GetComponent<PhotoTarget>();
                if(target != null)
                {
                    target.animationState = state.animation;
                }
                control.PlayAnimation(state.animation);
            }


            return gameObject;
        }
    }
}
