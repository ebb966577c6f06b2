/*
 * Attaches a CentipedeRevamp to each centipede when its revamp is enabled. Each time the
 * centipede's damage tick comes due, the player it clings to gets a Mauled condition.
 */
using Diversity.Monsters;
using Diversity.Player;
using GameNetcodeStuff;
using HarmonyLib;

namespace Diversity.Patches;

[HarmonyPatch(typeof(CentipedeAI))]
internal class CentipedeAIPatch
{
    [HarmonyPatch(typeof(CentipedeAI), "Start")]
    [HarmonyPrefix]
    public static void Start(CentipedeAI __instance)
    {
        if (Configuration.centipedeRevamp.Value)
        {
            var centipede = __instance.gameObject.GetComponent<CentipedeRevamp>();
            if (!centipede)
            {
                __instance.gameObject.AddComponent<CentipedeRevamp>();
                Diversity.mls.LogInfo("Added CentipedeRevamp to: " + __instance.gameObject.name);
            }
        }
    }

    [HarmonyPatch(typeof(CentipedeAI), "DamagePlayerOnIntervals")]
    [HarmonyPrefix]
    private static void DamagePlayerOnIntervals(CentipedeAI __instance)
    {
        // This runs only when a damage tick is due: the interval has elapsed, the centipede is not
        // dropping off or stunned, and other players are connected, the player has over 15 health,
        // or the single-player second chance was already given.
        if (__instance.damagePlayerInterval <= 0f && !__instance.inDroppingOffPlayerAnim &&
            !(__instance.stunNormalizedTimer > 0f) &&
            (StartOfRound.Instance.connectedPlayersAmount > 0 || __instance.clingingToPlayer.health > 15 ||
             __instance.singlePlayerSecondChanceGiven) && __instance.clingingToPlayer != null)
        {
            var revamp = __instance.clingingToPlayer.gameObject.GetComponent<PlayerRevamp>();
            if (!revamp) return;

            // At 20 health the strength is 1 + 0.8 = 1.8; at full health it is 1.
            revamp.ApplyConditions(DamageType.Mauled, 1f + (1f - (__instance.clingingToPlayer.health / 100f)));
        }
    }
}
