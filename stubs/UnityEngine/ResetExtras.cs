// A stand-in for the Unity engine: resets the static state of the other areas for EngineLoop.Reset.
namespace UnityEngine
{
    internal static class EngineResetExtras
    {
        internal static void Run()
        {
            EventSystems.EventSystem.EngineReset();
            RenderSettings.EngineReset();
            Random.EngineReset();
        }
    }
}
