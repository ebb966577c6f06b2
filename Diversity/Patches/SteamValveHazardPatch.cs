using Diversity.Misc;
using HarmonyLib;

namespace Diversity.Patches;

/// <summary>
/// Lists every steam valve, whose steam hides players from the Diversity enemies.
/// </summary>
[HarmonyPatch(typeof(SteamValveHazard))]
internal class SteamValveHazardPatch
{
    [HarmonyPatch(typeof(SteamValveHazard), "Start")]
    [HarmonyPostfix]
    private static void Start(SteamValveHazard __instance)
    {
        DiversityAIManager.Instance.valves.Add(__instance);
    }
}
