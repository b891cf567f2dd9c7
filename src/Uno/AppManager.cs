using UnityEngine;

namespace Uno
{
// Class manages app data, debug controls and pausing
    public class AppManager : ManagerBase
    {
        // Directory the JSON data for this manager is located
        public const string m_filename = "Uno/Data/App";

        // Structure containing the scriptable data for this manager
        [System.Serializable]
        public struct AppData
        {
            public string name;				// Name
            public string revision;			// Date of last Revision
            public bool debug;				// Bool determining whether or not to show debug collider and lines
            public string demoMinigame;     
        } // End of structure AppData

        // instance of the data structure for user
        public AppData data;

        // State
        public enum eState
        {
            INACTIVE,       // Default state. State is inactive until initialized.
            ACTIVE,			// State machines updated and game cycles
            PAUSED			// Paused State
        }

        // Properties
        public eState state { get; set; }

        /// <summary>
        /// Also resets the global time scale, so a pause left over from an earlier scene does not
        /// freeze this one.
        /// </summary>
        public virtual void Awake()
        {
            state = eState.ACTIVE;
            Time.timeScale = 1;	
            LoadData();

            SignalManager.Instance.SubscribeToSignal("PauseGame", Pause);
            SignalManager.Instance.SubscribeToSignal("UnpauseGame", Unpause);
        }

        private void OnDestroy()
        {
            SignalManager.Instance.UnsubscribeToSignal("PauseGame", Pause);
            SignalManager.Instance.UnsubscribeToSignal("UnpauseGame", Unpause);
        }

        // Handles debug keys when debug mode is on
        public void Update()
        {
            // Debug game manager logic
            if (data.debug)
            {
                // Debug add score
                if (Input.GetKeyDown(KeyCode.KeypadPlus) || Input.GetKey(KeyCode.KeypadPlus) || Input.GetKeyDown(KeyCode.Plus) || Input.GetKey(KeyCode.Plus))
                    SignalManager.Instance.EmitSignal<int>("AddToScore", 50);

                // Debug subtract score
                if (Input.GetKeyDown(KeyCode.KeypadMinus) || Input.GetKey(KeyCode.KeypadMinus) || Input.GetKeyDown(KeyCode.Minus) || Input.GetKey(KeyCode.Minus))
                    SignalManager.Instance.EmitSignal<int>("AddToScore", -50);

                // Add timer
                if (Input.GetKeyDown(KeyCode.KeypadMultiply) || Input.GetKeyDown(KeyCode.Alpha0) || Input.GetKey(KeyCode.Alpha0))
                    SignalManager.Instance.EmitSignal<float>("AddCounter", 1.0f);

                // Subtract timer
                if (Input.GetKeyDown(KeyCode.KeypadDivide) || Input.GetKeyDown(KeyCode.Alpha9) || Input.GetKey(KeyCode.Alpha9))
                    SignalManager.Instance.EmitSignal<float>("AddCounter", -1.0f);

                // Debug stop timer
                if (Input.GetKeyDown(KeyCode.KeypadPeriod) || Input.GetKeyDown(KeyCode.Alpha7) || Input.GetKey(KeyCode.Alpha7))
                    SignalManager.Instance.EmitSignal("StopCounter");

                // Debug end timer
                if (Input.GetKeyDown(KeyCode.O) || Input.GetKeyDown(KeyCode.KeypadEnter))
                    SignalManager.Instance.EmitSignal("EndCounter");
            }
        }

        // Function loads configuration data for the app manager
        public void LoadData()
        {
            // Load json file data based on key
            Data.LoadResource<AppData>(m_filename, ref data);
        }

        // Function saves configuration data for the app manager
        public void SaveData()
        {
            // Save the data
            Data.SaveStreamingAssets<AppData>(m_filename, ref data);
        }

        // Pause game
        public void Pause()
        {	
            // Pauses only from ACTIVE. An INACTIVE manager ignores PauseGame, and a second pause
            // is a no-op.
            if (state == eState.ACTIVE)
            {
                // pause game
                state = eState.PAUSED;
                // A time scale of 0 stops time-scaled deltas and physics, but Update still runs,
                // so debug keys keep working.
                Time.timeScale = 0.0f;
            }
        }

        // Unpause
        public void Unpause()
        {
            // Only a paused game resumes, so UnpauseGame cannot change an INACTIVE state.
            if (state == eState.PAUSED)
            {
                // unpause game
                state = eState.ACTIVE;
                Time.timeScale = 1.0f;
            }
        }
    }
}
