/*
 * Keeps one object alive across scene loads. It caches managers that announce themselves with the
 * "ManagerInitialized" signal and hands them out by type. The first instance marks itself
 * DontDestroyOnLoad, and any later copy destroys itself before subscribing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Uno
{
// Class to persist across scenes, and handle signals for managers
    public class ServiceLocator : MonoBehaviour
    {
        public static ServiceLocator Inst;
        public bool IsGlobalsInitialized { get; private set; }

        // Cache of current managers
        private Dictionary<Type, ManagerBase> managerCache = new Dictionary<Type, ManagerBase>();

        public T GetManager<T>() where T : ManagerBase
        {
            Type key = typeof(T);
            ManagerBase result = GetManager(key);
            // Returns null when no manager of exactly type T has registered.
            return result as T;
        }

        public ManagerBase GetManager(Type managerType)
        {
            if (managerCache.ContainsKey(managerType))
            {
                return managerCache[managerType];
            }
            return null;
        }

        protected virtual void Awake()
        {
            if (Inst == null)
            {
                DontDestroyOnLoad(gameObject);
                Inst = this;
            }
            else if (Inst != this)
            {
                // The duplicate returns early, so only the kept instance subscribes to signals.
                Destroy(gameObject);
                return;
            }

            IsGlobalsInitialized = true;

            SignalManager.Instance.SubscribeToSignal<ManagerBase>("ManagerInitialized", OnManagerInitialized);
            SignalManager.Instance.SubscribeToSignal("GlobalsInitialized", OnGlobalsInitialized);
        }

        private void OnDestroy()
        {
            SignalManager.Instance.UnsubscribeToSignal<ManagerBase>("ManagerInitialized", OnManagerInitialized);
            SignalManager.Instance.UnsubscribeToSignal("GlobalsInitialized", OnGlobalsInitialized);
        }

        private void OnManagerInitialized(ManagerBase manager)
        {
            Debug.Log("Manager added");
            // Keyed by runtime type, so a manager is found only by its exact class, not by a base
            // class. Dictionary.Add throws if a second manager of the same type registers.
            managerCache.Add(manager.GetType(), manager);
        }

        private void OnGlobalsInitialized()
        {
            IsGlobalsInitialized = true;
        }
    }
} // end of namespace Uno
