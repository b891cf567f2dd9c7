/*
 * Swaps the material on one assigned renderer to show the chosen option.
 */
using UnityEngine;

namespace CustomLorvavioScript
{
    public class CartridgeDisplayer : MonoBehaviour
    {
        public Renderer myRenderer;
        public void ChangeOption(Material mat)
        {
            myRenderer.material = mat;
        }
    }
}
