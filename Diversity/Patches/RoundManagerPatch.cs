using System.Linq;
using Diversity.Misc;
using HarmonyLib;

namespace Diversity.Patches;

/// <summary>
/// Hands the level's powered lights to the bracken.
/// </summary>
[HarmonyPatch(typeof(RoundManager))]
internal class RoundManagerPatch
{
    [HarmonyPatch(typeof(RoundManager), "RefreshLightsList")]
    [HarmonyPostfix]
    private static void RefreshLightsList(RoundManager __instance)
    {
        StartOfRoundRevamp.Instance.brackenLights = __instance.allPoweredLights.Select(x => x.gameObject).ToList();
    }
}
