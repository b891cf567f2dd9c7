using System.Collections;
using UnityEngine;

namespace Uno
{
// Base Manager class to handle InitStage and Initialization
// Should not be called since Initialize should be overriden.
    public class ManagerBase : MonoBehaviour
    {
        // Called in order to initialize the game stage. Default is based on stage flags.
        public virtual IEnumerator Initialize()
        {
            // Logs and finishes at once, so a manager that forgets to override still lets a
            // coroutine caller continue.
            Debug.LogError("Calling Initialize on ManagerBase, should override this.");
            yield break;
        }
    }
} // end of namespace Uno
