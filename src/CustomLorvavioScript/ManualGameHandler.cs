/*
 * Emits the FadeIn signal a tenth of a second after the scene starts, and exposes a static
 * Instance property.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Uno;
using TiltFive;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace CustomLorvavioScript
{

    public class ManualGameHandler : MonoBehaviour
    {

        private static ManualGameHandler instance;
        public static ManualGameHandler Instance
        {
            get
            {
                return instance;
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            StartCoroutine(ShowScreen());
        }


        IEnumerator ShowScreen()
        {
            // The delay means the signal goes out only after every object's Start has run,
            // whatever order those calls take.
            yield return new WaitForSeconds(0.1f);
            SignalManager.Instance.EmitSignal("FadeIn");
        }
    }
}
