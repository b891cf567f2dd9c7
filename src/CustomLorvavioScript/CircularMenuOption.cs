using UnityEngine;

namespace CustomLorvavioScript
{
    /// <summary>
    /// One game of the wheel menu: its icon, texts, cartridge material, hover sound and scene.
    /// </summary>
    [System.Serializable]
    public class CircularMenuOption
    {
        public Sprite sprite;
        public string title;
        public string description;
        public Material material;
        public string audio;
        public string scene;
    }
}
