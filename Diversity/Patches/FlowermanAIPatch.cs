/*
 * Adds the Bracken revamp behaviour. Start attaches a BrakenRevamp and a child audio object named
 * CreatureSpeech, and the kill animation hook sends that clip over the walkies. The collision hook
 * can turn a grab into a kidnapping. With the snatch-compatibility option on, a coroutine waits
 * until the game's own kill is carrying the body and playing the neck-crack sound; otherwise the
 * kidnapping starts at once. Either path marks the Bracken kidnapped, sets allowLocalPlayerDeath
 * to false, hides the player's map dot and resets the animation through a server RPC.
 */
using System.Collections;
using Diversity.Misc;
using Diversity.Monsters;
using Diversity.Player;
using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;

namespace Diversity.Patches;

[HarmonyPatch(typeof(FlowermanAI))]
internal class FlowermanAIPatch
{
    [HarmonyPatch(typeof(FlowermanAI), "Start")]
    [HarmonyPrefix]
    public static void Start(FlowermanAI __instance)
    {
        if (Configuration.brakenRevamp.Value)
        {
            var braken = __instance.gameObject.GetComponent<BrakenRevamp>();

            if (!braken)
            {
                __instance.gameObject.AddComponent<BrakenRevamp>();
                Diversity.mls.LogInfo("Added BrakenRevamp to: " + __instance.gameObject.name);
            }

            // killAnimation finds this child by the name CreatureSpeech, so the name must stay. A
            // spatialBlend of 0 plays the clip as flat 2D sound.
            var walkieSpeech = new GameObject("CreatureSpeech");
            var source = walkieSpeech.AddComponent<AudioSource>();
            source.loop = false;
            source.enabled = true;
            source.playOnAwake = false;
            source.volume = 1f;
            source.spatialBlend = 0;
            source.clip = Content.MainAssets.LoadAsset<AudioClip>("Assets/custom/diversity/bracken/you're next.mp3");
            walkieSpeech.transform.SetParent(__instance.gameObject.transform);

            Diversity.mls.LogInfo("Added CreatureSpeech to: " + __instance.gameObject.name);
        }
    }

    [HarmonyPatch(typeof(FlowermanAI), "killAnimation")]
    [HarmonyPostfix]
    private static void killAnimation(FlowermanAI __instance)
    {
        if (Configuration.brakenRevamp.Value)
        {
            // Acts only while a player is in the special animation, and stops quietly if the
            // speech child or the BrakenRevamp is missing.
            if (__instance.inSpecialAnimationWithPlayer != null)
            {
                var walkie = __instance.gameObject.transform.Find("CreatureSpeech");
                if (!walkie) return;

                var source = walkie.GetComponent<AudioSource>();

                var comp = __instance.gameObject.GetComponent<BrakenRevamp>();
                if (!comp) return;

                comp.TransmitWalkie(source.clip);
            }
        }
    }

    [HarmonyPatch(typeof(FlowermanAI), "OnCollideWithPlayer")]
    [HarmonyPrefix]
    private static void OnCollideWithPlayer(FlowermanAI __instance, Collider other)
    {
        if (Configuration.brakenSpace.Value)
        {
            if (Configuration.brakenSnatchCompatibility.Value)
            {
                // The coroutine runs on the Bracken, so it ends if that object is destroyed or its
                // GameObject is deactivated.
                __instance.StartCoroutine(WaitForBrackenToKill(__instance, other));
            }
            else
            {
                var braken = __instance.gameObject.GetComponent<BrakenRevamp>();
                var revamp = StartOfRound.Instance.gameObject.GetComponent<StartOfRoundRevamp>();

                // The second argument tells the check whether the Bracken is already killing or
                // carrying someone.
                var player = __instance.MeetsStandardPlayerCollisionConditions(other, __instance.inKillAnimation || __instance.startingKillAnimationLocalClient || __instance.carryingPlayerBody);

                if (player != null)
                {
                    if (braken)
                    {
                        // kidnapped is set before any RPC, so a second collision with the same
                        // Bracken does nothing more.
                        if (!braken.kidnapped)
                        {
                            braken.kidnapped = true;

                            if (revamp)
                            {
                                var pRevamp = player.gameObject.GetComponent<PlayerRevamp>();

                                if (pRevamp != null)
                                {
                                    // Only the owner starts KidnapSequence and sends
                                    // KidnapServerRpc, so the collision starts the sequence once.
                                    if (__instance.IsOwner)
                                    {
                                        pRevamp.StartCoroutine(pRevamp.KidnapSequence(__instance));
                                        revamp.KidnapServerRpc(player.playerClientId);
                                    }

                                    // Death is blocked only on the client that controls this
                                    // player.
                                    if (StartOfRound.Instance.localPlayerController == player)
                                        StartOfRound.Instance.allowLocalPlayerDeath = false;

                                    player.gameObject.transform.Find("Misc").Find("MapDot").gameObject.SetActive(false);

                                    // Every client that reaches this point sends this RPC, not
                                    // only the owner.
                                    braken.ResetAnimationServerRpc();
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    public static IEnumerator WaitForBrackenToKill(FlowermanAI __instance, Collider other)
    {
        var braken = __instance.gameObject.GetComponent<BrakenRevamp>();
        var revamp = StartOfRound.Instance.gameObject.GetComponent<StartOfRoundRevamp>();

        // The player is checked once, when the collision happens; the waits below do not check
        // again.
        var player = __instance.MeetsStandardPlayerCollisionConditions(other, __instance.inKillAnimation || __instance.startingKillAnimationLocalClient || __instance.carryingPlayerBody);

        if (player != null)
        {
            // If the Bracken never carries a body, the coroutine stays suspended here.
            yield return new WaitUntil(() => __instance.carryingPlayerBody);

            // This wait ends when the neck-crack sound starts or the body is dropped, and the
            // check below tells which of the two happened.
            yield return new WaitUntil(() => __instance.crackNeckAudio.isPlaying || !__instance.carryingPlayerBody);

            if (__instance.crackNeckAudio.isPlaying && __instance.carryingPlayerBody)
            {
                if (braken)
                {
                    if (!braken.kidnapped)
                    {
                        braken.kidnapped = true;

                        if (revamp)
                        {
                            var pRevamp = player.gameObject.GetComponent<PlayerRevamp>();

                            if (pRevamp != null)
                            {
                                // Unlike the direct path, KidnapSequence starts on each client
                                // that runs this coroutine, while only the owner sends the RPC.
                                pRevamp.StartCoroutine(pRevamp.KidnapSequence(__instance));

                                if (__instance.IsOwner)
                                {
                                    revamp.KidnapServerRpc(player.playerClientId);
                                }

                                StartOfRound.Instance.allowLocalPlayerDeath = false;

                                player.gameObject.transform.Find("Misc").Find("MapDot").gameObject.SetActive(false);

                                braken.ResetAnimationServerRpc();
                            }
                        }
                    }
                }
            }
        }
    }
}
