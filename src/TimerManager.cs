using System.Collections.Generic;
using UnityEngine;

namespace common
{
    /// <summary>
    /// Calls onUpdate() on each registered listener once a frame. It lives on a GameObject made on
    /// first use and kept across scene loads; should that object still be destroyed, the next use
    /// makes a new one.
    /// </summary>
    public class TimerManager : MonoBehaviour
    {
        private static TimerManager _instance;
        public static TimerManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameObject("TimerManager").AddComponent<TimerManager>();
                    DontDestroyOnLoad(_instance.gameObject);
                }
                return _instance;
            }
        }

        private List<ITimerEvent> _listeners = new List<ITimerEvent>();

        public void addEventListeners(ITimerEvent listener)
        {
            if (!_listeners.Contains(listener))
                _listeners.Add(listener);
        }

        public void removeEventListeners(ITimerEvent listener)
        {
            _listeners.Remove(listener);
        }

        void Update()
        {
            // Runs over a copy, so listeners may add or remove themselves or others meanwhile; one
            // removed earlier in this frame is not called.
            foreach (ITimerEvent listener in _listeners.ToArray())
                if (_listeners.Contains(listener))
                    listener.onUpdate();
        }
    }
}
