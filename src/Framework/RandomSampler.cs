/*
 * Each Next removes and returns a random entry of the listed range, so no value repeats until the
 * list is empty.
 */
using System.Collections.Generic;

namespace Framework
{
    /// <summary>
    /// Draws every int of [min, max) once, in random order.
    /// </summary>
    public class RandomSampler
    {
        private List<int> m_values = new List<int>();

        public int sizeRemaining => m_values.Count;

        public RandomSampler(int min, int max)
        {
            for (int i = min; i < max; ++i)
                m_values.Add(i);
        }

        public int Next()
        {
            // Needs sizeRemaining above zero: Range(0, 0) gives 0 and the index then throws.
            int index = UnityEngine.Random.Range(0, m_values.Count);
            int value = m_values[index];
            m_values.RemoveAt(index);
            return value;
        }
    }
}
