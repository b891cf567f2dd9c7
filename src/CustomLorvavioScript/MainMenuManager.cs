using System.Collections;
using UnityEngine;
using DG.Tweening;
using Uno;
using TiltFive;

namespace CustomLorvavioScript
{
    /// <summary>
    /// A carousel menu that turns itemToRotate to a preset angle per item and toggles the animators
    /// and play text of the selected and deselected items.
    /// </summary>
    public class MainMenuManager : MonoBehaviour
    {

        //Name of the animator trigger that will put the animation into idle state if you want the interactable animation to switch between stages
        public string idleAnimName;
        //Name of the animator trigger that will put the animation into selected state if you want the interactable animation to switch between stages
        public string selectedAnimName;
        public Animator[] animators;
        public Transform itemToRotate;
        private float currentAngle;
        private int currentItem;
        public Vector3 tempVector = Vector3.zero;
        public RotateMode rotateMode;
        public float timeAnimationMovement = 0.5f;
        public float timeBeforeAllowingMoreSelections = 0.75f;


        //Used to check if the player already pressed the trigger button, otherwise pressing it twice in one item would result for it to be selected twice
        private bool triggerPressed;
        private Vector2 joystick;

        [Range(0f, 1f)]
        public float controlDeathzone = 0.5f;
        private bool allowSelection = true;

        //Used if the game items are disposed in a opposite way
        public bool counterRotation;

        //Text showed on wand to inform the player to press the trigger to confirm selection
        public Transform playText;
        private Vector3 elementScale;
        public float[] rotations;

        public int defaultOption;

        // Start is called before the first frame update
        void Start()
        {
            elementScale = playText.localScale;

            SignalManager.Instance.SubscribeToSignal<InputEvent>("InputEvent", OnInputEvent);

            SetUpMenu(PlayerPrefs.GetInt("SelectedOption", defaultOption));
        }


        private void SetUpMenu(int value)
        {
            // value indexes rotations and animators directly, so the saved option must be within
            // both arrays.
            currentItem = value;

            Vector3 rotation = new Vector3(0, rotations[currentItem], 0);
            itemToRotate.transform.localEulerAngles = rotation;
            for (int i = 0; i < animators.Length; i++)
            {
                if (animators[i] != null)
                {
                    animators[i].SetTrigger(selectedAnimName);
                }
            }

            if (animators[currentItem].GetComponent<SelectableElement>().enabledItem)
                playText.DOScale(elementScale, timeAnimationMovement);
            else
                playText.DOScale(Vector3.zero, timeAnimationMovement);

            // Fading in after a short delay lets the scene settle before it is shown.
            StartCoroutine(ShowScreen());
        }

        IEnumerator ShowScreen()
        {

            yield return new WaitForSeconds(0.1f);
            SignalManager.Instance.EmitSignal("FadeIn");
        }

        void OnDestroy()
        {
            SignalManager.Instance.UnsubscribeToSignal<InputEvent>("InputEvent", OnInputEvent);
        }



        public void MoveHorizontal(int distance)
        {
            animators[currentItem].GetComponent<SelectableElement>().DeSelectedItem(timeAnimationMovement);
            animators[currentItem].SetTrigger(idleAnimName);
            // Wraps both ways. With 4 items, 3 + 1 gives 0, and 0 - 1 gives -1 % 4 = -1, which
            // becomes 3.
            currentItem += distance;

            currentItem = currentItem % rotations.Length;
            if (currentItem < 0)
                currentItem += rotations.Length;

            animators[currentItem].GetComponent<SelectableElement>().DeSelectedItem(timeAnimationMovement);
            animators[currentItem].SetTrigger(selectedAnimName);

            tempVector.y = rotations[currentItem];
            itemToRotate.DOLocalRotate(tempVector, timeAnimationMovement, rotateMode);
            if (currentItem < 0 || currentItem == animators.Length)
            {
                //This will try to look for the first or last element in the elements positions


                if (distance > 0)
                {
                    currentItem = 0;


                    while (animators[currentItem] == null)
                    {
                        currentItem++;
                    }
                }
                else
                {
                    currentItem = animators.Length - 1;
                    while (animators[currentItem] == null)
                    {
                        currentItem--;
                    }
                }
            }


            //If the element is enabled show the text on the hand controller
            if (animators[currentItem].GetComponent<SelectableElement>().enabledItem
                && animators[currentItem].GetComponent<SelectableElement>().showPlayButton)
                playText.DOScale(elementScale, timeAnimationMovement);
            else
                playText.DOScale(Vector3.zero, timeAnimationMovement);

            animators[currentItem].GetComponent<SelectableElement>().SelectedItem(timeAnimationMovement);
        }

        /// <summary>
        /// A held joystick repeats the move once per timeBeforeAllowingMoreSelections, because
        /// HoverItem blocks input for that long.
        /// </summary>
        void Update()
        {
            if (allowSelection)
            {
                if (joystick.x < -controlDeathzone || UnityEngine.Input.GetKeyDown(KeyCode.A))
                {
                    //Turn the rotation of the wand into a counter rotation
                    if (counterRotation)
                        MoveHorizontal(-1);
                    else
                        MoveHorizontal(1);

                    HoverItem();
                }
                if (joystick.x > controlDeathzone || UnityEngine.Input.GetKeyDown(KeyCode.D))
                {
                    //Turn the rotation of the wand into a default setting (i.e. it is moving to the right side)
                    if (counterRotation)
                        MoveHorizontal(1);
                    else
                        MoveHorizontal(-1);

                    HoverItem();
                }
                // triggerPressed stays true while the trigger remains pressed, so selection runs
                // on every frame while allowSelection is true.
                if (triggerPressed || UnityEngine.Input.GetKeyDown(KeyCode.Return) || TiltFive.Input.GetButtonDown(TiltFive.Input.WandButton.Z, ControllerIndex.Primary) || TiltFive.Input.GetButtonDown(TiltFive.Input.WandButton.Two, ControllerIndex.Primary) || TiltFive.Input.GetButtonDown(TiltFive.Input.WandButton.One, ControllerIndex.Primary))
                {
                    SelectedItem();
                }
            }
        }

        /// <summary>
        /// Blocks further moves and selections until the delay passes.
        /// </summary>
        IEnumerator WaitForItems()
        {
            allowSelection = false;
            yield return new WaitForSeconds(timeBeforeAllowingMoreSelections);
            allowSelection = true;
        }

        public void HoverItem()
        {
            StartCoroutine(WaitForItems());
        }

        public void SelectedItem()
        {
            StartCoroutine(HideScreen());
        }

        IEnumerator HideScreen()
        {
            // Disabled items cannot be selected: nothing is saved and no fade happens.
            if (animators[currentItem].GetComponent<SelectableElement>().enabledItem)
            {
                PlayerPrefs.SetInt("SelectedOption", currentItem);

                // Input stays blocked from here on, so a second selection cannot start another
                // fade.
                allowSelection = false;
                SignalManager.Instance.EmitSignal("FadeOut");

                // Waits for the fade out to darken the screen before the item's confirm event,
                // such as a scene load, runs.
                yield return new WaitForSeconds(0.6f);

                animators[currentItem].GetComponent<SelectableElement>().ConfirmItem();
            }
        }


        public void ExitGame()
        {
            // Clears the remembered game so the next launch opens on defaultOption.
            PlayerPrefs.DeleteKey("SelectedOption");
            Application.Quit();

        }

        void OnInputEvent(InputEvent inputEvent)
        {

            if (inputEvent.id == InputEvent.eID.BUTTON_TRIGGER)
            {
                TriggerButton triggerButton = InputControl.cast<TriggerButton>(inputEvent.control);
                // Holds the latest trigger state, which Update reads each frame.
                triggerPressed = triggerButton.state == Button.eState.PRESSED;
            }

            if (inputEvent.id == InputEvent.eID.JOYSTICK)
            {
                Joystick joystick = InputControl.cast<Joystick>(inputEvent.control);
                this.joystick = joystick.axis;
            }
        }


    }
}
