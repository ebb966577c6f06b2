/*
 * When the crawler revamp is on, Start attaches a CrawlerRevamp to each crawler. HitEnemy stores
 * the NavMesh agent's speed and acceleration in that component as both the previous and the
 * current values. Collisions with a player give a Bitten condition scaled by the player's missing
 * health.
 */
using Diversity.Monsters;
using Diversity.Player;
using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;

namespace Diversity.Patches;

[HarmonyPatch(typeof(CrawlerAI))]
internal class CrawlerAIPatch
{
    /// <summary>
    /// The field is static, so it holds whichever crawler's component was looked up last, across
    /// all crawlers.
    /// </summary>
    private static CrawlerRevamp crawler;

    [HarmonyPatch(typeof(CrawlerAI), "HitEnemy")]
    [HarmonyPrefix]
    public static void Slow(CrawlerAI __instance)
    {
        if (Configuration.crawlerRevamp.Value)
        {
            var comp = crawler = __instance.GetComponent<CrawlerRevamp>();

            if (comp)
                if (!comp.onCooldown)
                {
                    comp.hasBeenhit = true;
                    comp.onCooldown = true;
                    comp.previousAgentSpeed = __instance.agent.speed;
                    comp.previousAgentAcceleration = __instance.agent.acceleration;
                    comp.currentAgentSpeed = __instance.agent.speed;
                    comp.currentAgentAcceleration = __instance.agent.acceleration;

                    Diversity.mls.LogInfo("Crawler hit!");
                }
        }
    }

    [HarmonyPatch(typeof(CrawlerAI), "Start")]
    [HarmonyPrefix]
    public static void Start(CrawlerAI __instance)
    {
        if (Configuration.crawlerRevamp.Value)
        {
            var comp = crawler = __instance.gameObject.GetComponent<CrawlerRevamp>();

            if (!comp)
            {
                __instance.gameObject.AddComponent<CrawlerRevamp>();
                Diversity.mls.LogInfo("Added CrawlerRevamp to: " + __instance.gameObject.name);
            }
        }
    }

    [HarmonyPatch(typeof(CrawlerAI), "OnCollideWithPlayer")]
    [HarmonyPrefix]
    private static void OnCollideWithPlayer(CrawlerAI __instance, Collider other)
    {
        // Collisions that come less than 0.65 s after the last hit are ignored.
        if (__instance.timeSinceHittingPlayer < 0.65f)
            return;
        var player = __instance.MeetsStandardPlayerCollisionConditions(other);
        if (player != null)
        {
            var revamp = player.gameObject.GetComponent<PlayerRevamp>();
            if (!revamp) return;

            // At 60 health the strength is 1 + 0.4 = 1.4.
            revamp.ApplyConditions(DamageType.Bitten, 1f + (1f - (player.health / 100f)));
        }
    }
}
