/*
 * Gives a Mauled condition to a player whom the hoarder bug touches while it is chasing.
 */
using Diversity.Monsters;
using Diversity.Player;
using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;

namespace Diversity.Patches;

[HarmonyPatch(typeof(HoarderBugAI))]
internal class HoarderBugAIPatch
{
    [HarmonyPatch(typeof(HoarderBugAI), "OnCollideWithPlayer")]
    [HarmonyPrefix]
    private static void OnCollideWithPlayer(HoarderBugAI __instance, Collider other)
    {
        // Nothing happens outside a chase or within 0.5 s of the previous hit.
        if (!__instance.inChase)
        {
        }
        else if (!(__instance.timeSinceHittingPlayer < 0.5f))
        {
            var player = __instance.MeetsStandardPlayerCollisionConditions(other);
            if (player != null)
            {
                var revamp = player.gameObject.GetComponent<PlayerRevamp>();
                if (!revamp) return;

                // The strength grows from 1 at full health to 2 at zero; 50 health gives 1.5.
                revamp.ApplyConditions(DamageType.Mauled, 1f + (1f - (player.health / 100f)));
            }
        }
    }
}
