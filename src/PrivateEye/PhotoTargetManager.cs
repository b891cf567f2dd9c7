/*
 * Runs the photo game: it answers global signals that show the instructions, start play and end
 * it. Each time a photo scores, or the per-target timer runs out, it picks the next target from
 * the current level. Levels are used in order, and each draws a fixed number of targets from
 * randomly chosen spawners. When every level is used up, a GameOver signal ends play and ExitGame
 * is emitted later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Framework;
using DG.Tweening;
using TMPro;

namespace PrivateEye
{
    public class PhotoTargetManager : MonoBehaviour
    {
        /// <summary>
        /// TutorialA moves to TutorialB in Update, and TutorialB moves to Game on the next
        /// SetNextTarget.
        /// </summary>
        public enum eState { Inactive, TutorialA, TutorialB, Game }

        [Serializable]
        public class Level
        {
            [SerializeField]
            private string      m_name;
            [SerializeField]
            private float       m_timeLimit = 25.0f;
            [SerializeField]
            private Spawner[]    m_spawners;
            [SerializeField]
            private int         m_targetCount = 1;

            public int targetsLeft { get; private set; }
            public float timeLimit => m_timeLimit;

            public void Initialize()
            {
                // Resets the count of targets still to draw; Start calls this once for each level
                // before play.
                targetsLeft = m_targetCount;
            }

            /// <summary>
            /// Draws from the first spawner that still has targets, starting at a random one and
            /// wrapping; with 3 spawners and a start of 2 the order is 2, 0, 1. When all are empty
            /// it returns null and uses up no target.
            /// </summary>
            public PhotoTarget GetNextTarget()
            {
                int index = UnityEngine.Random.Range(0, m_spawners.Length);
                for(int i = 0; i < m_spawners.Length; ++i)
                {
                    int j = (index + i) % m_spawners.Length;
                    if (m_spawners[j].remaining > 0)
                    {
                        --targetsLeft;
                        return m_spawners[j].GetNewTarget();
                    }
                }
                return null;
            }
        }

        public delegate void PhotoEvent();
        /// <summary>
        /// Raised when the per-target countdown reaches zero, just before the next target is
        /// chosen.
        /// </summary>
        public event PhotoEvent PhotoTimerUp;

        [SerializeField]
        private Level[]             m_levels;
        [SerializeField]
        private PhotoCamera         m_camera;
        [SerializeField]
        private FollowCamera        m_phoneHolder;
        [SerializeField]
        private MeshRenderer        m_previewDisplay;
        [SerializeField]
        private TextMeshPro         m_timerDisplay;
        [SerializeField]
        private TextMeshPro         m_tutorialText;
        [SerializeField]
        private TextMeshPro         m_specialText;
        [SerializeField]
        private Transform           m_displayRoot;
        [SerializeField]
        private GameObject pointer;

        [SerializeField]
        private Vector3             m_startOffset;
        [SerializeField]
        private float               m_moveTime;

        /// <summary>
        /// Holds its default value, Inactive, until StartGame, so Update's state logic does nothing
        /// before play.
        /// </summary>
        private eState              m_state;
        private int                 m_levelIndex;
        private float               m_timer;
        /// <summary>
        /// Resting values saved in Start: the display slides back to m_basePosition when play
        /// begins, and each new preview grows back to m_basePreviewScale.
        /// </summary>
        private Vector3             m_basePosition;
        private Vector3             m_basePreviewScale;
        private PhotoTarget         m_currentTarget;

        private const string        kTutorial1Text = "Tilt the ANALOG STICK to rotate the scene";
        private const string        kTutorial2Text = "Click the ANALOG STICK to toggle photo mode";

        public PhotoTarget currentTarget => m_currentTarget;
        public float timer => m_timer;

        public GameObject instructions;

        /// <summary>
        /// Optional; MidTimer checks it and does nothing while it is unassigned.
        /// </summary>
        public Uno.Timer m_GameTimer;
        protected bool m_MidBanter = false;

        // Start is called before the first frame update
        IEnumerator Start()
        {
            // The turntable stays disabled until OnGameStart, so the scene cannot be rotated
            // before play.
            Uno.Turntable.instance.enabled = false;

            // Each subscription here has a matching unsubscribe in OnDestroy.
            Uno.SignalManager.Instance.SubscribeToSignal("FadeInComplete", InstructionsSignal);
            Uno.SignalManager.Instance.SubscribeToSignal("StartGame", OnGameStart);
            Uno.SignalManager.Instance.SubscribeToSignal<int>("AddToScore", OnAddToScore);
            Uno.SignalManager.Instance.SubscribeToSignal("GameOver", OnGameOver);

            foreach (Level l in m_levels)
                l.Initialize();

            m_basePosition = m_displayRoot.transform.localPosition;
            m_basePreviewScale = m_previewDisplay.transform.localScale;

            // Parks the display at its offset start and hides the display, pointer and camera
            // until StartGame.
            m_displayRoot.transform.localPosition = m_basePosition + m_startOffset;
            m_displayRoot.gameObject.SetActive(false);
            pointer.SetActive(false);
            m_camera.gameObject.SetActive(false);
            yield return new WaitForSeconds(.1f);
            // FadeInComplete, subscribed above, is the signal that calls InstructionsSignal.
            Uno.SignalManager.Instance.EmitSignal("FadeIn");
        }

        private void OnDestroy()
        {
            Uno.SignalManager.Instance.UnsubscribeToSignal("FadeInComplete", InstructionsSignal);
            Uno.SignalManager.Instance.UnsubscribeToSignal("StartGame", OnGameStart);
            Uno.SignalManager.Instance.UnsubscribeToSignal<int>("AddToScore", OnAddToScore);
            Uno.SignalManager.Instance.UnsubscribeToSignal("GameOver", OnGameOver);
        }
        public void InstructionsSignal()
        {
            Uno.SignalManager.Instance.EmitSignal("InstructionsUp");
            instructions.SetActive(true);
            Uno.AudioManager.Instance.PlaySoundChannel("Instructions", Uno.AudioManager.eChannel.VO, Uno.AudioManager.ePriority.FORCE, 100f, 0f);
        }

        private void OnAddToScore(int value)
        {
            // A negative score keeps the current target; zero or a positive value moves on to the
            // next one.
            if (value >= 0)
                SetNextTarget();
        }

        [ContextMenu("OnGameStart")]
        private void OnGameStart()
        {
            Uno.Turntable.instance.enabled = true;
            // Setting Game makes Update start counting down, and SetNextTarget then loads the
            // first target and its time limit.
            m_state = eState.Game;
            
            m_phoneHolder.gameObject.SetActive(true);
            m_displayRoot.gameObject.SetActive(true);
            pointer.SetActive(true);
            m_camera.gameObject.SetActive(true);

            // Slides the display from its offset start back to its saved resting position over
            // m_moveTime.
            m_displayRoot.transform.DOLocalMove(m_basePosition, m_moveTime);

            Uno.SignalManager.Instance.EmitSignal("StartTimer");
            SetNextTarget();
        }

        private void OnGameOver()
        {
            // Inactive stops Update's countdown; the camera and phone holder are destroyed rather
            // than hidden.
            m_state = eState.Inactive;

            Destroy(m_camera.gameObject);
            Destroy(m_phoneHolder.gameObject);

            StartCoroutine(cEndSequence());
        }

        private IEnumerator cEndSequence()
        {
            // The exit takes 7.5 s in all: the post-game voice line starts after 2.5 s, and
            // ExitGame is emitted 5 s after that.
            yield return new WaitForSeconds(2.5f);
            Uno.AudioManager.Instance.PlaySoundChannel("PostGame", Uno.AudioManager.eChannel.VO, Uno.AudioManager.ePriority.FORCE, 100f, 0f);
            yield return new WaitForSeconds(5f);
            Uno.SignalManager.Instance.EmitSignal("ExitGame");
        }

        private void MidTimer()
        {
            // m_MidBanter latches, so the commentary plays only once, on the first frame the timer
            // ratio is at or below 0.5.
            if (m_GameTimer && m_GameTimer.timeRatio <= .5f && !m_MidBanter)
            {
                m_MidBanter = true;
                Uno.AudioManager.Instance.PlaySoundChannel("PrivateEye_Commentary_General", Uno.AudioManager.eChannel.VO, Uno.AudioManager.ePriority.LOW, 100f, 0f);
                print(m_GameTimer.timeRatio);
            }
        }

        private void Update()
        {
            MidTimer();

            if (m_state != eState.Inactive)
            {
                if (m_state == eState.TutorialA)
                {
                    m_tutorialText.text = kTutorial1Text;
                    // TutorialA ends when the turntable's yaw is approximately 180 degrees;
                    // Approximately allows only float rounding error, so the rotation must reach
                    // 180 itself.
                    if (Mathf.Approximately(Uno.Turntable.instance.transform.rotation.eulerAngles.y, 180.0f))
                    {
                        m_tutorialText.text = kTutorial2Text;
                        m_camera.gameObject.SetActive(true);
                        m_state = eState.TutorialB;
                    }
                }

                else if (m_state == eState.Game)
                {
                    // The countdown pauses while the camera reports a target found.
                    if (!m_camera.targetFound)
                    {
                        m_timer -= Time.deltaTime;
                    }

                    // When the timer reaches zero the target is skipped: listeners get
                    // PhotoTimerUp, then SetNextTarget loads a new target and resets the timer.
                    if (m_timer <= 0.0f)
                    {
                        if (PhotoTimerUp != null)
                            PhotoTimerUp();

                        SetNextTarget();
                    }

                    // F0 shows rounded whole seconds, so 12.6 is displayed as 13.
                    m_timerDisplay.text = m_timer.ToString("F0");
                }
            }
        }

        private void FinishEarly()
        {
            Uno.SignalManager.Instance.EmitSignal("GameOver");
        }

        private void SetNextTarget()
        {
            // The first target after the tutorial also ends TutorialB and clears the tutorial
            // text.
            if (m_state == eState.TutorialB)
            {
                m_state = eState.Game;
                m_tutorialText.text = "";
            }

            // If we have no more levels, count was set wrong, immediately move to game end           
            if (m_levelIndex >= m_levels.Length)
            {
                FinishEarly();
                return;
            }

            // This is null when every spawner in the level is empty; the preview, timer and
            // special text are then left unchanged.
            m_currentTarget = m_levels[m_levelIndex].GetNextTarget();            
            if (m_currentTarget)
            {
                m_previewDisplay.material.SetTexture("_MainTex", m_currentTarget.previewTexture);

                m_previewDisplay.transform.localScale = Vector3.zero;
                // The preview pops in from zero scale to its saved size over half a second with a
                // bouncing ease.
                m_previewDisplay.transform.DOScale(m_basePreviewScale, .5f).SetEase(Ease.OutBounce);
                // Each new target restarts the countdown at the level's time limit.
                m_timer = m_levels[m_levelIndex].timeLimit;

                if (m_currentTarget.special)
                {
                    // SendMessage calls any SpecialEvent method on the target's components, such
                    // as SkydiverController's, and does nothing when there is none.
                    m_currentTarget.SendMessage("SpecialEvent", SendMessageOptions.DontRequireReceiver);
                    Uno.AudioManager.Instance.PlaySound("PE_SpecialTarget", 1, null, 0);
                    m_specialText.text = "SPECIAL TARGET!";
                    m_specialText.transform.DOShakeScale(.03f, 1.0f, 10, 90, true);
                }
                else
                {
                    Uno.AudioManager.Instance.PlaySound("PE_NewTarget", 1, null, 0);
                    m_specialText.text = "";
                }
            }            

            // Finished our last spawn, move to next level (spawners are ranfomized so it can't be based on spawn count
            if (m_levels[m_levelIndex].targetsLeft < 1)
                m_levelIndex++;
        }

        public void SetVisible(bool isVisible)
        {
            m_displayRoot.gameObject.SetActive(isVisible);
        }
    }
}
