/*
 * Ties Bracken anger to the breaker box. Start gives each box a BreakerBoxRevamp, whose anger
 * value caps how angry a Bracken may get. After each switch flip, the anger step runs only when
 * anger and the Bracken revamp are both enabled and the power is on. Each Bracken's anger level
 * then rises by one if a player stood within 7 units of the box, and the owner runs CheckAnger.
 */
using System.Linq;
using Diversity.Monsters;
using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;

namespace Diversity.Patches;

[HarmonyPatch(typeof(BreakerBox))]
internal class BreakerBoxPatch : MonoBehaviour
{
    [HarmonyPatch(typeof(BreakerBox), "Start")]
    [HarmonyPostfix]
    public static void Start(BreakerBox __instance)
    {
        var revamp = __instance.gameObject.GetComponent<Misc.BreakerBoxRevamp>();
        if (!revamp)
        {
            __instance.gameObject.AddComponent<Misc.BreakerBoxRevamp>();
            Diversity.mls.LogInfo("Added DiversityBehaviour to the RoundManager.");
        }
    }

    [HarmonyPatch(typeof(BreakerBox), "SwitchBreaker")]
    [HarmonyPostfix]
    public static void SwitchBreaker(BreakerBox __instance)
    {
        // This cap applies when the box has no BreakerBoxRevamp.
        var angerMax = 3;

        var breakerRevamp = __instance.gameObject.GetComponent<Misc.BreakerBoxRevamp>();

        if (breakerRevamp)
            angerMax = breakerRevamp.anger;
        Diversity.mls.LogInfo("angerMax: " + angerMax);

        if (Configuration.brakenAnger.Value)
        {
            if (__instance.isPowerOn)
            {
                var flowerAIs = Object.FindObjectsOfType<FlowermanAI>();
                if (Configuration.brakenRevamp.Value)
                    foreach (var ai in flowerAIs)
                    {
                        var comp = ai.gameObject.GetComponent<BrakenRevamp>();

                        // A Bracken without a BrakenRevamp ends the whole method, so Brackens
                        // later in the array are not processed either.
                        if (!comp)
                            return;

                        var players = __instance.roundManager.playersManager.allPlayerScripts;
                        // A player 100 units or more away is never chosen. If no player is closer,
                        // closestPlayer stays null and minDistance stays 100, so both 7-unit
                        // checks below fail.
                        var minDistance = 100f;
                        PlayerControllerB closestPlayer = null;
                        foreach (var player in players)
                            if (player != null)
                                if (Vector3.Distance(__instance.gameObject.transform.position,
                                        player.gameObject.transform.position) < minDistance)
                                {
                                    minDistance = Vector3.Distance(__instance.gameObject.transform.position,
                                        player.gameObject.transform.position);
                                    closestPlayer = player;
                                }

                        if (closestPlayer != null)
                            Diversity.mls.LogInfo(
                                "Closest player from breaker box is: " + closestPlayer.gameObject.name);

                        // Example: with a cap of 3, a level of 2 and the nearest player 5 units
                        // away, the level becomes 3, and a later flip leaves it at 3.
                        if (comp.angerLevel < angerMax && minDistance < 7f)
                            comp.angerLevel += 1;

                        // Only the owner calls CheckAnger. It receives breakerRevamp, which may be
                        // null here, and the closest player.
                        if (__instance.IsOwner && minDistance < 7f)
                            comp.CheckAnger(breakerRevamp, __instance.roundManager, closestPlayer);
                    }
            }
        }
    }
}
