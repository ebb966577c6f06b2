using Diversity.Monsters;
using Diversity.Player;
using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Diversity.Patches;

/// <summary>
/// Gives every player a PlayerRevamp, and counts the interacts that try to free a player from a
/// centipede.
/// </summary>
[HarmonyPatch(typeof(PlayerControllerB))]
internal class PlayerControllerBPatch
{
    [HarmonyPatch(typeof(PlayerControllerB), "Start")]
    [HarmonyPostfix]
    private static void Start(PlayerControllerB __instance)
    {
        if (!__instance.gameObject.GetComponent<PlayerRevamp>())
            __instance.gameObject.AddComponent<PlayerRevamp>();
    }

    [HarmonyPatch(typeof(PlayerControllerB), "Interact_performed")]
    [HarmonyPostfix]
    private static void Interact_performed(PlayerControllerB __instance)
    {
        // Each interact within range of a player with a centipede on the head is one click on it,
        // and may hurt that player.
        foreach (var centipede in Object.FindObjectsOfType<CentipedeRevamp>())
        {
            var clingingTo = centipede.GetComponent<CentipedeAI>().clingingToPlayer;
            if (clingingTo == null || Vector3.Distance(__instance.transform.position, clingingTo.transform.position) > Configuration.interactRange.Value)
                continue;

            centipede.clicks++;
            if (Random.Range(0, 100) < Configuration.hurtChance.Value)
                clingingTo.DamagePlayer(5);
        }
    }
}
