using Diversity.Misc;
using HarmonyLib;

namespace Diversity.Patches;

/// <summary>
/// Puts the DiversityAIManager on the RoundManager, and tells it when a level is ready.
/// </summary>
[HarmonyPatch(typeof(RoundManager))]
internal class DiversityAIManagerRMPatch
{
    [HarmonyPatch(typeof(RoundManager), "Start")]
    [HarmonyPostfix]
    private static void Start(RoundManager __instance)
    {
        DiversityAIManager.Instance = __instance.gameObject.AddComponent<DiversityAIManager>();
    }

    [HarmonyPatch(typeof(RoundManager), "FinishGeneratingLevel")]
    [HarmonyPostfix]
    private static void FinishGeneratingLevel()
    {
        DiversityAIManager.Instance.OnLevelReady();
    }
}
