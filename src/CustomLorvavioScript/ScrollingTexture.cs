using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

//Scrolling texture that includes two scrolling directions
namespace CustomLorvavioScript
{
    public class ScrollingTexture : MonoBehaviour
    {

        Material newMat;
        Vector2 tempVector;
        public float scrollSpeed0 = 0.9f;
        public float scrollSpeed1 = 0.9f;
        // Start is called before the first frame update
        void Start()
        {
            // Renderer.material creates an instance, so only this renderer scrolls.
            newMat = GetComponent<Renderer>().material;
        }

        void FixedUpdate()
        {
            // Offsets are derived from total time rather than accumulated, so they never drift.
            // The texture's wrap mode handles the growing values.
            tempVector.x = Time.time * scrollSpeed0;
            tempVector.y = Time.time * scrollSpeed1;
            newMat.SetTextureOffset("_MainTex", tempVector);
        }
    }
}
