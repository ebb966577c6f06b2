using Diversity.Misc;
using Diversity.Monsters;
using HarmonyLib;
using UnityEngine;

namespace Diversity.Patches;

/// <summary>
/// Taking the apparatus out of its machine angers every bracken to the full.
/// </summary>
[HarmonyPatch(typeof(LungProp))]
internal class LungPropPatch
{
    [HarmonyPatch(typeof(LungProp), "EquipItem")]
    [HarmonyPrefix]
    private static void EquipItem(LungProp __instance)
    {
        if (!Configuration.apparatusAnger.Value || !__instance.isLungDocked) return;

        var breakerRevamp = Object.FindObjectOfType<BreakerBoxRevamp>();
        foreach (var braken in Object.FindObjectsOfType<BrakenRevamp>())
        {
            // The same maximum as the breaker box's (3 when there is none).
            braken.angerLevel = breakerRevamp ? breakerRevamp.anger : 3;
            braken.CheckAnger(breakerRevamp, RoundManager.Instance, __instance.playerHeldBy);
        }
    }
}
