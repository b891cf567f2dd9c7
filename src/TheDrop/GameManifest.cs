using UnityEngine;

namespace TheDrop
{
    /// <summary>
    /// The settings of one game of The Drop, copied into the scene by the GameController.
    /// </summary>
    public class GameManifest : ScriptableObject
    {
        #region Properties

        public float m_ScrollSpeed = 3f;
        public TargetClump[] m_SpawnList;
        public Material m_GroundTexture;
        public GameObject m_SplinesPrefab;

        #endregion
    }
}
