/*
 * Drives one round of the game through SignalManager signals. Start waits a frame, initialises the
 * Launcher and, unless in test mode, applies the GameManifest and subscribes its handlers before
 * emitting FadeIn. FadeInComplete shows the instructions, StartGame starts spawning, the timer and
 * the play UI, and GameOver removes the launcher and runs a timed voice sequence ending in
 * ExitGame. m_GameTime is the shared flag the Launcher checks before it fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Uno;

namespace TheDrop
{

    public class GameController : MonoBehaviour
    {
        #region UI Controllers

        #endregion

        #region Public Methods

        private IEnumerator Start()
        {
            // Waiting one frame lets other objects in the scene finish their own Start before the
            // Launcher is looked up and initialised.
            yield return null;

            m_Launcher = FindObjectOfType<Launcher>();
            m_Launcher.Init();

            // Test mode allows firing at once and skips manifest setup and every subscription, so
            // instructions, spawning, timer and game-over flow never run in it; FadeIn is still
            // emitted.
            if (m_testMode)
            {
                m_GameTime = true;
            }
            else
            {
                GameSetup();
                // These four handler pairs are registered before FadeIn is emitted, and OnDestroy
                // removes the same four.
                SignalManager.Instance.SubscribeToSignal("FadeInComplete", InstructionsSignal);
                SignalManager.Instance.SubscribeToSignal("StartGame", StartFlow);
                SignalManager.Instance.SubscribeToSignal("GameOver", GameOver);
                SignalManager.Instance.SubscribeToSignal("StarEarned", StarEarned);
            }

            yield return new WaitForSeconds(0.1f); // small wait so scene can settle in
            SignalManager.Instance.EmitSignal("FadeIn");
        }

        private void OnDestroy()
        {
            SignalManager.Instance.UnsubscribeToSignal("FadeInComplete", InstructionsSignal);
            SignalManager.Instance.UnsubscribeToSignal("StartGame", StartFlow);
            SignalManager.Instance.UnsubscribeToSignal("GameOver", GameOver);
            SignalManager.Instance.UnsubscribeToSignal("StarEarned", StarEarned);

            Destroy(m_Launcher);
        }

        private void Update()
        {
            MidTimer();
        }

        public void InstructionsSignal()
        {
            SignalManager.Instance.EmitSignal("InstructionsUp");
     
            instructions.SetActive(true);
            AudioManager.Instance.PlaySoundChannel("Instructions", AudioManager.eChannel.VO, AudioManager.ePriority.FORCE);
        }

        #endregion

        #region Protected Methods

        protected void GameSetup()
        {
            // Scroller copies m_GlobalScrollSpeed once in its own Start, so only Scrollers that
            // start after this line pick up the manifest value.
            m_GlobalScrollSpeed = m_GameManifest.m_ScrollSpeed;
            m_Spawner.m_SpawnList = m_GameManifest.m_SpawnList;
            m_GroundObject.GetComponent<Renderer>().material = m_GameManifest.m_GroundTexture;
            m_GroundObject.GetComponent<UVScroller>().m_Scrolling = true;

            // The spline prefab is placed at the world origin with no rotation.
            Instantiate(m_GameManifest.m_SplinesPrefab, Vector3.zero, Quaternion.identity);
            m_Spawner.RegisterSplines(m_GameManifest.m_SplinesPrefab);
        }

        [ContextMenu("Start2")]
        protected void StartFlow()
        {
            // The timer is looked up here, so it only needs to exist by the time StartGame
            // arrives; MidTimer starts acting once this is set.
            m_GameTimer = FindObjectOfType<Uno.Timer>();
            m_Spawner.SpawnInit();
            GameInit();
            TriggerUI.SetActive(true);
            WandTrackingUI.SetActive(true);
            gameObject.GetComponent<Spawn_Balloons>().enabled = true;

        }

        protected IEnumerator DelayedFade()
        {
            yield return new WaitForSeconds(0.1f); // small wait so scene can settle in

            SignalManager.Instance.EmitSignal("FadeIn");
        }

        protected void StarEarned()
        {
            AudioManager.Instance.PlaySound("VO_RightOnTarget");
        }

        /// <summary>
        /// Plays the banter once, on the first frame after StartFlow has found a Timer; the flag
        /// keeps it from repeating.
        /// </summary>
        protected void MidTimer()
        {
            if (m_GameTimer && !doneMesagesMidTimer)
            {
                AudioManager.Instance.PlaySound("VO_MidLevelBanter");
                doneMesagesMidTimer = true;
            }
        }

        protected void GameOver()
        {
            // Destroying the launcher's object ends firing at once; cGameOver then also stops the
            // spawner and clears m_GameTime.
            Destroy(m_Launcher.gameObject);
            StartCoroutine(cGameOver());
        }

        protected void GameInit()
        {
            m_GameTime = true;
            SignalManager.Instance.EmitSignal("StartTimer");
        }

        protected IEnumerator cGameOver()
        {
            m_Spawner.m_IsActive = false;
            m_GameTime = false;

            // A chance of 1 always passes the roll in EventCall, so the times-up line always
            // plays, two seconds late.
            StaticFunctions.EventCall("VO_TimesUp", 1f, 2f);

            // The sequence lasts 8.5 seconds in all: 4.5 before the end line, then 4 more before
            // ExitGame.
            yield return new WaitForSeconds(4.5f);

            AudioManager.Instance.PlaySound("VO_GameEnd");

            yield return new WaitForSeconds(4f);

            SignalManager.Instance.EmitSignal("ExitGame");
        }

        #endregion

        #region Private Methods

        #endregion

        #region Properties

        [SerializeField]
        protected GameManifest m_GameManifest;
        [SerializeField] private float Importance = 100.0f;
        [SerializeField] private float WaitTimeVO = 1.0f;
        [SerializeField] private AudioManager.ePriority SoundPriority;
        [SerializeField] private string SoundGroup;
        [SerializeField] GameObject m_launchHelp;
        [SerializeField] GameObject m_GroundObject;
        [SerializeField] TargetSpawner m_Spawner;

        [SerializeField] private GameObject WandTrackingUI;
        [SerializeField] private GameObject TriggerUI;

        [SerializeField] private bool m_testMode;
        [SerializeField]
        private string m_assetBundle;

        protected Launcher m_Launcher;
        protected bool m_TriggerPressed = false;
        protected Timer m_GameTimer;

        /// <summary>
        /// Read by Scroller; GameSetup overwrites the default of 3 with the manifest's speed.
        /// </summary>
        public float m_GlobalScrollSpeed = 3f;
        [HideInInspector]
        public bool m_GameTime = false;
        public bool m_FirstLaunch = true;

        public GameObject instructions;

        bool doneMesagesMidTimer = false;
        #endregion
    }
}
