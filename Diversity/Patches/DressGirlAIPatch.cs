/*
 * Connects the dress girl to DressGirlRevamp and to the haunted player's PlayerRevamp. Start
 * attaches the revamp. Update advances its timer and tries a walkie-talkie event for the haunted
 * player every frame. When isolation is enabled, the chase hooks set and clear the player's
 * dressGirlHaunt flag. Stopping a chase also halts the bypass sound and removes every girl audio
 * object tracked by DiversitySoundManager.
 */
using System.Linq;
using Diversity.Misc;
using Diversity.Monsters;
using Diversity.Player;
using HarmonyLib;
using UnityEngine;

namespace Diversity.Patches;

[HarmonyPatch(typeof(DressGirlAI))]
internal class DressGirlAIPatch
{
    [HarmonyPatch(typeof(DressGirlAI), "Start")]
    [HarmonyPrefix]
    private static void Start(DressGirlAI __instance)
    {
        if (Configuration.dressGirlRevamp.Value)
        {
            var dress = __instance.gameObject.GetComponent<DressGirlRevamp>();
            if (!dress)
            {
                __instance.gameObject.AddComponent<DressGirlRevamp>();
                Diversity.mls.LogInfo("Added DressGirlRevamp to: " + __instance.gameObject.name);
            }
        }
    }

    [HarmonyPatch(typeof(DressGirlAI), "Update")]
    [HarmonyPostfix]
    private static void Update(DressGirlAI __instance)
    {
        if (Configuration.dressGirlRevamp.Value)
        {
            var comp = __instance.gameObject.GetComponent<DressGirlRevamp>();
            if (comp)
            {
                // As a postfix this runs after the game's own Update, so the timer grows by the
                // frame time once per frame for each dress girl.
                comp.timeElapsed += Time.deltaTime;

                comp.TryWalkieTalkie(__instance.hauntingPlayer);
            }
        }
    }


    [HarmonyPatch(typeof(DressGirlAI), "BeginChasing")]
    [HarmonyPostfix]
    private static void BeginChasing(DressGirlAI __instance)
    {
        if (Configuration.dressGirlRevamp.Value && Configuration.dressGirlIsolation.Value)
        {
            if (__instance.hauntingPlayer == null) return;
            var revamp = __instance.hauntingPlayer.GetComponent<PlayerRevamp>();
            if (!revamp) return;

            // The flag is set after the game's BeginChasing has run, and StopChasing clears it
            // again.
            revamp.dressGirlHaunt = true;
        }
    }

    [HarmonyPatch(typeof(DressGirlAI), "StopChasing")]
    [HarmonyPostfix]
    private static void StopChasing(DressGirlAI __instance)
    {
        if (Configuration.dressGirlRevamp.Value && Configuration.dressGirlIsolation.Value)
        {
            if (__instance.hauntingPlayer == null) return;
            var revamp = __instance.hauntingPlayer.GetComponent<PlayerRevamp>();
            if (!revamp) return;

            revamp.dressGirlHaunt = false;

            DiversitySoundManager.StopSoundBypass();
            if (DiversitySoundManager.Instance.currentGirlAudios.Count > 0)
            {
                // The loop walks a copy because each object is removed from currentGirlAudios
                // inside it, and removing from the live list while enumerating it would throw.
                foreach (var gameObject in DiversitySoundManager.Instance.currentGirlAudios.ToList())
                {
                    gameObject.GetComponent<AudioSource>().Stop();
                    DiversitySoundManager.DeleteAudio(gameObject);
                    DiversitySoundManager.Instance.currentGirlAudios.Remove(gameObject);
                }
            }
        }
    }
}
