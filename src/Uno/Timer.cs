using UnityEngine;

namespace Uno
{
// Class counts the play time down on scaled time, and ends the game when it runs out
    public class Timer : MonoBehaviour
    {
        // Full play time in seconds
        [SerializeField]
        private float m_time = 60f;

        private float m_remaining;
        private bool m_running;
        private bool m_ended;

        // Remaining time over full time, from 1 down to 0
        public float timeRatio => m_remaining / m_time;

        private void Awake()
        {
            m_remaining = m_time;
            SignalManager.Instance.SubscribeToSignal("StartTimer", StartTimer);
            SignalManager.Instance.SubscribeToSignal<float>("AddCounter", AddCounter);
            SignalManager.Instance.SubscribeToSignal("StopCounter", StopCounter);
            SignalManager.Instance.SubscribeToSignal("EndCounter", EndCounter);
            SignalManager.Instance.SubscribeToSignal("kTimerAnim", OnInstructionsDone);
            SignalManager.Instance.SubscribeToSignal("GameOver", OnGameOver);
        }

        private void OnDestroy()
        {
            SignalManager.Instance.UnsubscribeToSignal("StartTimer", StartTimer);
            SignalManager.Instance.UnsubscribeToSignal<float>("AddCounter", AddCounter);
            SignalManager.Instance.UnsubscribeToSignal("StopCounter", StopCounter);
            SignalManager.Instance.UnsubscribeToSignal("EndCounter", EndCounter);
            SignalManager.Instance.UnsubscribeToSignal("kTimerAnim", OnInstructionsDone);
            SignalManager.Instance.UnsubscribeToSignal("GameOver", OnGameOver);
        }

        private void Update()
        {
            if (m_running)
            {
                m_remaining -= Time.deltaTime;
                if (m_remaining <= 0f)
                    EndCounter();
            }
        }

        private void StartTimer()
        {
            m_remaining = m_time;
            m_running = true;
            m_ended = false;
        }

        private void AddCounter(float seconds)
        {
            m_remaining += seconds;
        }

        private void StopCounter()
        {
            m_running = false;
        }

        // Ends the count now; TimerUp and GameOver go out once
        private void EndCounter()
        {
            m_remaining = 0f;
            m_running = false;
            if (!m_ended)
            {
                m_ended = true;
                SignalManager.Instance.EmitSignal("TimerUp");
                SignalManager.Instance.EmitSignal("GameOver");
            }
        }

        // The round was ended, here or elsewhere: the count stops, so it is not ended twice
        private void OnGameOver()
        {
            m_running = false;
            m_ended = true;
        }

        // The instructions are done: play starts
        private void OnInstructionsDone()
        {
            SignalManager.Instance.EmitSignal("StartGame");
        }
    }
} // end of namespace Uno
