using UnityEngine;

namespace Framework
{
    /// <summary>
    /// A set of objects to pick from at random.
    /// </summary>
    [System.Serializable]
    public class RandomObjectSelector
    {
        [SerializeField]
        private GameObject[] m_objects;

        public GameObject Select()
        {
            return m_objects[UnityEngine.Random.Range(0, m_objects.Length)];
        }
    }
}
