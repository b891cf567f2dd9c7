using UnityEngine;

namespace Uno
{
// Class plays animation states on the animator of its object
    public class AnimationController : MonoBehaviour
    {
        public void PlayAnimation(string state)
        {
            GetComponentInChildren<Animator>().Play(state);
        }
    }
} // end of namespace Uno
