using UnityEngine;

namespace CustomLorvavioScript
{
    /// <summary>
    /// A slot of the wheel: shows an option's sprite and holds the option's index.
    /// </summary>
    public class WheelIcon : MonoBehaviour
    {
        public SpriteRenderer spriteRenderer;
        public int value;
    }
}
