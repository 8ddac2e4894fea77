// A stand-in for the Unity engine: the event system and the input module base (UnityEngine.EventSystems).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        // Enabled event systems in the order they were enabled; the first one is current.
        static readonly List<EventSystem> systems = new List<EventSystem>();

        public static EventSystem current => systems.Count > 0 ? systems[0] : null;

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
        }

        void OnEnable() { systems.Add(this); }
        void OnDisable() { systems.Remove(this); }

        internal static void EngineReset() { systems.Clear(); }
    }

    public abstract class BaseInputModule : MonoBehaviour
    {
    }
}
