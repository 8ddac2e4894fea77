// A stand-in for the Unity engine: resets the static state of other areas (filled in by the lead).
namespace UnityEngine
{
    internal static class EngineResetExtras
    {
        internal static void Run()
        {
        }
    }
}
