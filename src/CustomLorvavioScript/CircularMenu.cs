using DG.Tweening;
using Uno;
using UnityEngine;

namespace CustomLorvavioScript
{
    /// <summary>
    /// A rotating wheel of game icons. It has more wheel slots (maxSegments) than games and refills
    /// off-screen slots as it turns, so any number of selectables can cycle.
    /// </summary>
    public class CircularMenu : MonoBehaviour
    {
        [Range(2, 360)] public int maxSegments;
        public float radiosWidthApproximation;
        public CircularMenuOption[] selectables;
        public int defaultOption;

        public Transform menuRotatorTransform;
        public Renderer menuRotatorRender;
        public Material targetMaterial;
        public RotateMode rotateMode;
        public float rotateSpeed;
        public Vector3 rotationAxis;
        public float inputDeathZone;
        private float _angleBetweenSegments;
        private float _offsetTextureSegments;
        private int _currectSelected;
        private Material _rotatorInstanceMaterial;
        private bool rotating;


        public GameInfoDisplayer gameDisplayer;
        public CartridgeDisplayer cartridgeDisplayer;
        public PlayAudioFamily audioPlayer;
        public GameObject wheelIconPrefab;
        public Transform wheelTransform;

        private WheelIcon[] wheelIcons;


        public Vector3 wheelCenter;
        public float radio;
        private Vector2 textureOffset;
        private int nextOffset;

        void Awake()
        {
            // With 8 segments, each step turns the wheel 45 degrees.
            _angleBetweenSegments = 360f / maxSegments;
            _offsetTextureSegments = (1f / maxSegments) - radiosWidthApproximation;
            ConfigurateWheel();

            foreach (var element in menuRotatorRender.sharedMaterials)
            {
                if (element.Equals(targetMaterial))
                {
                    // Renderer.materials returns per-renderer instances, so later texture offset
                    // changes do not alter the shared material asset.
                    // The index is taken before materials swaps the shared materials for instances.
                    int index = System.Array.IndexOf(menuRotatorRender.sharedMaterials, element);
                    _rotatorInstanceMaterial = menuRotatorRender.materials[index];
                    break;
                }
            }

        }

        [ContextMenu("ConfigurateWheel")]
        public void ConfigurateWheel()
        {
            // Icons are laid out clockwise around wheelTransform at distance radio, one per
            // segment angle.
            wheelIcons = new WheelIcon[maxSegments];
            for (int i = 0; i < maxSegments; i++)
            {
                WheelIcon tempIcon = Instantiate(wheelIconPrefab, wheelTransform).GetComponent<WheelIcon>();

                tempIcon.transform.localPosition = Vector3.zero;
                tempIcon.transform.localRotation = Quaternion.Euler(0, 0, -_angleBetweenSegments * i);
                tempIcon.transform.localPosition = tempIcon.transform.up * radio;

                wheelIcons[i] = tempIcon;
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            SignalManager.Instance.SubscribeToSignal<InputEvent>("InputEvent", OnInputEvent);

            // The last game launched is restored; its index is wrapped into range in SetUpMenu.
            SetUpMenu(PlayerPrefs.GetInt("SelectedOption", defaultOption));

        }

        void OnDestroy()
        {
            SignalManager.Instance.UnsubscribeToSignal<InputEvent>("InputEvent", OnInputEvent);
        }

        // Update is called once per frame
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.A))
                MoveMenu(Vector2.left);

            if (Input.GetKeyDown(KeyCode.D))
                MoveMenu(Vector2.right);

            if (Input.GetKeyDown(KeyCode.Space))
                SelectElement();
        }

        private void SetUpMenu(int value)
        {

            // Negative values wrap once from the end. Larger values wrap with the modulo.
            value = value < 0 ? selectables.Length + value : value % selectables.Length;

            _currectSelected = 1;
            int side = -1;

            // With 5 games, nextOffset is 2 and filling starts at slot -1 (the last slot), so the
            // saved game lands on slot 1, the selected one.
            nextOffset = selectables.Length / 2;
            //We offset the value to the left to put it at the bottom element of the hidden wheel
            int lastElementPosition = _currectSelected - nextOffset;
            //We offset the position of out new default value so it ended up on the top of the cilcular menu
            int valueWithOffset = value - nextOffset;

            int wheelPosInList = 0;
            int valuePosInMenu = _currectSelected;

            // Every game is written into a wheel slot, both as its sprite and as its index,
            // because hover and select read the index back from the icon. The slots run
            // nextOffset to each side, so an even count shows one game at both ends.
            for (int i = 0; i <= 2 * nextOffset; i++)
            {
                //The position of the object inside the wheel
                wheelPosInList = lastElementPosition + i;

                //The postion inside the object list
                valuePosInMenu = valueWithOffset + i;
                wheelPosInList = wheelPosInList < 0 ? wheelIcons.Length + wheelPosInList : wheelPosInList % wheelIcons.Length;
                valuePosInMenu = valuePosInMenu < 0 ? selectables.Length + valuePosInMenu : valuePosInMenu % selectables.Length;

                wheelIcons[wheelPosInList].spriteRenderer.sprite = selectables[valuePosInMenu].sprite;
                wheelIcons[wheelPosInList].value = valuePosInMenu;
            }


            Vector3 rotatorValue = menuRotatorTransform.localEulerAngles - (rotationAxis * _angleBetweenSegments * side);
            // HoverElement runs again when the tween ends, which also clears the rotating flag.
            menuRotatorTransform.DOLocalRotate(rotatorValue, rotateSpeed, rotateMode).OnComplete(() => HoverElement());

            textureOffset = _rotatorInstanceMaterial.GetTextureOffset("_MainTex");
            if (
                Mathf.Approximately(textureOffset.x, 0.405f) && side > 0
            )
            {
                //Switch the side of the text render and shift texture side 
                textureOffset.x *= -1;
                side *= -1;
            }
            textureOffset.x += _offsetTextureSegments * side;
            _rotatorInstanceMaterial.SetTextureOffset("_MainTex", textureOffset);

            HoverElement();

            SignalManager.Instance.EmitSignal("FadeIn");
        }


        /// <summary>
        /// A trigger press selects the game. Any joystick event moves the menu, subject to the dead
        /// zone.
        /// </summary>
        void OnInputEvent(InputEvent inputEvent)
        {
            if (inputEvent.id == InputEvent.eID.BUTTON_TRIGGER)
            {
                TriggerButton triggerButton = InputControl.cast<TriggerButton>(inputEvent.control);
                if (triggerButton.state == Button.eState.PRESSED)
                    SelectElement();
            }

            if (inputEvent.id == InputEvent.eID.JOYSTICK)
            {
                Joystick joystick = InputControl.cast<Joystick>(inputEvent.control);
                MoveMenu(joystick.axis);
            }
        }

        private void MoveMenu(Vector2 moveVector)
        {

            // Input is ignored until the current rotation tween completes.
            if (rotating)
                return;

            if (Mathf.Abs(moveVector.x) > inputDeathZone)
            {
                // A positive x moves the selected slot down by one, and negative moves it up. Both
                // wrap around the wheel.
                float side = Mathf.Sign(moveVector.x);

                //Rotate the textures acording
                // The incoming slot sits nextOffset past the new selection, one past the old one.
                int valuePosInMenu = wheelIcons[_currectSelected].value - (int)side * (nextOffset + 1);


                _currectSelected -= (int)side;
                if (_currectSelected < 0)
                {
                    _currectSelected = wheelIcons.Length - 1;
                }
                else
                {
                    _currectSelected = _currectSelected % wheelIcons.Length;
                }
                valuePosInMenu = valuePosInMenu < 0 ? selectables.Length + valuePosInMenu : valuePosInMenu % selectables.Length;

                // The slot nextOffset away on the far side is out of view, so it receives the next
                // game coming into view.
                int wheelPosInList = _currectSelected - (int)side * nextOffset;
                wheelPosInList = wheelPosInList < 0 ? wheelIcons.Length + wheelPosInList : wheelPosInList % wheelIcons.Length;

                wheelIcons[wheelPosInList].spriteRenderer.sprite = selectables[valuePosInMenu].sprite;
                wheelIcons[wheelPosInList].value = valuePosInMenu;

                Vector3 rotatorValue = menuRotatorTransform.localEulerAngles - (rotationAxis * _angleBetweenSegments * side);
                menuRotatorTransform.DOLocalRotate(rotatorValue, rotateSpeed, rotateMode).OnComplete(() => HoverElement());


                if (Mathf.Approximately(textureOffset.x, 0.405f) && side > 0)
                {
                    //Switch the side of the text render and shift texture side 
                    textureOffset.x *= -1;
                    side *= -1;
                }
                else if (Mathf.Approximately(textureOffset.x, -0.45f) && side < 0)
                {
                    //Switch the side of the text render and shift texture side 
                    textureOffset.x *= -1;
                }


                textureOffset.x += _offsetTextureSegments * side;
                _rotatorInstanceMaterial.SetTextureOffset("_MainTex", textureOffset);

                rotating = true;
            }
        }

        /// <summary>
        /// Shows the selected game's title, description, material and audio, then allows rotation
        /// again.
        /// </summary>
        private void HoverElement()
        {
            int pointer = wheelIcons[_currectSelected].value;
            gameDisplayer?.ChangeOption(selectables[pointer].title, selectables[pointer].description);
            cartridgeDisplayer?.ChangeOption(selectables[pointer].material);

            if (audioPlayer != null)
            {
                audioPlayer.AudioName = selectables[pointer].audio;
                audioPlayer.PlayAudioFamilyElement();
            }

            rotating = false;
        }

        private void SelectElement()
        {
            // Game index 0 quits the application instead of loading a scene.
            if (wheelIcons[_currectSelected].value == 0)
            {
                Application.Quit();
            }
            else
            {
                // Saved before the scene change so the menu reopens on this game.
                PlayerPrefs.SetInt("SelectedOption", wheelIcons[_currectSelected].value);
                SceneChanger.Instance.ChangeScene(selectables[wheelIcons[_currectSelected].value].scene);
            }
        }
    }
}
