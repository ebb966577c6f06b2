/*
 * Gives Hydrogene (blob) enemies an object pull and a burn on contact. When the revamp option is
 * on, the Start prefix gives the blob one PullObjects component, hands that same instance to a
 * BlobRevamp on each box-collider body part under Armature, and adds it once to the round's
 * currentBlobs list. The collision prefix gives the player a Burned condition scaled by their
 * missing health.
 */
using Diversity.Monsters;
using Diversity.Player;
using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;

namespace Diversity.Patches;

[HarmonyPatch(typeof(BlobAI))]
internal class BlobAIPatch
{
    [HarmonyPatch(typeof(BlobAI), "Start")]
    [HarmonyPrefix]
    private static void Start(BlobAI __instance)
    {
        if (Configuration.hydrogeneRevamp.Value)
        {
            var pull = __instance.gameObject.GetComponent<Misc.PullObjects>();
            if (!pull)
            {
                pull = __instance.gameObject.AddComponent<Misc.PullObjects>();
                Diversity.mls.LogInfo("Adding PullObjects to blob!");
            }
            // Parts without a BoxCollider get no BlobRevamp, and a part that already has one keeps
            // its existing pull reference.
            foreach (Transform bodyPart in __instance.transform.Find("Armature"))
            {
                var blob = bodyPart.gameObject.GetComponent<BlobRevamp>();
                if (!blob && bodyPart.gameObject.GetComponent<BoxCollider>())
                {
                    blob = bodyPart.gameObject.AddComponent<BlobRevamp>();
                    blob.pull = pull;
                    Diversity.mls.LogInfo("Adding revamp to blob part!");
                }
            }

            if (!Misc.StartOfRoundRevamp.Instance.currentBlobs.Contains(pull))
                Misc.StartOfRoundRevamp.Instance.currentBlobs.Add(pull);
        }
    }

    [HarmonyPatch(typeof(BlobAI), "OnCollideWithPlayer")]
    [HarmonyPrefix]
    private static void OnCollideWithPlayer(BlobAI __instance, Collider other)
    {
        // Ignores touches within 0.25 s of the last hit, and while the blob is tamed but not
        // angered.
        if (__instance.timeSinceHittingLocalPlayer < 0.25f || (__instance.tamedTimer > 0f && __instance.angeredTimer < 0f))
            return;

        var player = __instance.MeetsStandardPlayerCollisionConditions(other);
        if (player != null)
        {
            var revamp = player.gameObject.GetComponent<PlayerRevamp>();
            if (!revamp) return;

            // The strength runs from 1 at full health to 2 at zero; at 40 health it is 1 + 0.6 =
            // 1.6.
            revamp.ApplyConditions(DamageType.Burned, 1f + (1f - (player.health / 100f)));
        }
    }
}
