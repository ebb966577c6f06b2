using Diversity.Misc;
using HarmonyLib;

namespace Diversity.Patches;

/// <summary>
/// Lists every radar booster for the bracken to switch off.
/// </summary>
[HarmonyPatch(typeof(RadarBoosterItem))]
internal class RadarBoosterItemPatch
{
    [HarmonyPatch(typeof(RadarBoosterItem), "Start")]
    [HarmonyPostfix]
    private static void Start(RadarBoosterItem __instance)
    {
        StartOfRoundRevamp.Instance.radarBoosters.Add(__instance);
    }
}
