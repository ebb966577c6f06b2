/*
 * Adds extra behaviour to the FlowermanAI on the same object. Each frame, Update scans for lights,
 * players and radar boosters within Configuration.brakenRange, and every 200 seconds of
 * accumulated time it may trip the breaker. Lights in range are flickered by a coroutine and
 * listed in StartOfRoundRevamp.Instance.affectedLights until that coroutine removes them. Players
 * in range get their PlayerRevamp and held FlashlightRevamp flags set to haunted, and radar
 * boosters nearby or in their inventory are switched off. CheckAnger compares angerLevel with a
 * maximum and either flickers all lights or runs the scream, power cut and anger mode. Each
 * networked effect goes from a ServerRpc to a matching ClientRpc, so its coroutine runs on every
 * client.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Unity.Collections;
using Unity.Netcode;
using UnityEngine;
using GameNetcodeStuff;
using Diversity.Misc;
using Diversity.Items;
using Diversity.Player;
using UnityEngine.UIElements;

namespace Diversity.Monsters
{
    public class BrakenRevamp : NetworkBehaviour
    {
        /// <summary>
        /// Compared with angerMax (3, or BreakerBoxRevamp.anger) in CheckAnger and DelayVoice;
        /// nothing in this class changes it.
        /// </summary>
        public int angerLevel = 0;
        public RoundManager roundM;

        public bool kidnapped = false;

        /// <summary>
        /// Set by MaxAngerClientRpc and cleared when MaxAnger finishes, so CheckAnger on that
        /// machine cannot start a second max-anger sequence while one is still in its delay.
        /// </summary>
        private bool isAngered = false;

        public FlowermanAI braken;
        /// <summary>
        /// Seconds accumulated by Update; on reaching 200 it goes back to 0 and CheckInterval rolls
        /// for a breaker trip, so each instance rolls about once every 200 seconds.
        /// </summary>
        public float interval = 0;

        /// <summary>
        /// If there is no FlowermanAI on the object, braken stays null, and Update then only runs
        /// the breaker timer.
        /// </summary>
        private void Start()
        {
            braken = gameObject.GetComponent<FlowermanAI>();
            roundM = RoundManager.Instance;
        }
        /// <summary>
        /// Iterates snapshots taken with ToList, so adding to affectedLights inside the loop does
        /// not disturb the enumeration.
        /// </summary>
        public void CheckLights()
        {

            foreach (GameObject light in StartOfRoundRevamp.Instance.brackenLights.ToList())
            {
                // A null entry in either list ends the whole scan for this call with return, not
                // just that entry.
                if (light == null)
                    return;
                if (light.transform == null) return;
                float distance = Vector3.Distance(light.transform.position, transform.position);
                // True when this light is already in affectedLights, meaning a FlickerLight
                // coroutine for it has been started and has not removed it yet.
                bool isAffected = false;
                foreach (GameObject go in StartOfRoundRevamp.Instance.affectedLights.ToList())
                {
                    if (go == null)
                        return;
                    if (go == light)
                    {
                        isAffected = true;
                    }
                }
                // The Animator sits on the light's parent, and its "on" bool is the lit state, so
                // lights that are already off are skipped.
                if (distance <= Configuration.brakenRange.Value && !isAffected)
                {
                    Animator anim = light.transform.parent.GetComponent<Animator>();
                    if (anim.GetBool("on") == true)
                    {
                        // Recorded before the coroutine starts so that the next frame's scan
                        // treats the light as affected and does not start a second coroutine for
                        // it.
                        StartOfRoundRevamp.Instance.affectedLights.Add(light);
                        StartCoroutine(FlickerLight(light, anim));
                    }
                }
            }
        }
        /// <summary>
        /// Only boosters that are currently enabled and within brakenRange of this enemy are
        /// switched off; disabled ones are left alone.
        /// </summary>
        public void CheckRadars()
        {
            foreach (RadarBoosterItem radar in StartOfRoundRevamp.Instance.radarBoosters.ToList())
            {
                float distance = Vector3.Distance(radar.transform.position, transform.position);
                if(distance <= Configuration.brakenRange.Value)
                {
                    if (radar.radarEnabled)
                    {
                        radar.EnableRadarBooster(false);
                    }
                }
            }
        }
        /// <summary>
        /// Runs every frame while the enemy lives, so each live, controlled player's
        /// PlayerRevamp.isHaunted and FlashlightRevamp.haunted flags follow them in and out of
        /// brakenRange. Radar boosters in inventory are turned off only while the player is in
        /// range, and leaving the range does not turn them back on.
        /// </summary>
        public void CheckPlayers()
        {
            foreach (PlayerControllerB player in StartOfRound.Instance.allPlayerScripts.ToList())
            {
                // A null player entry ends the scan for all remaining players; dead or
                // uncontrolled players are skipped with continue and keep whatever flags they
                // already had.
                if (player == null)
                    return;
                if (player.isPlayerDead || !player.isPlayerControlled) continue;
                float distance = Vector3.Distance(player.transform.position, transform.position);
                PlayerRevamp playerRevamp = player.gameObject.GetComponent<PlayerRevamp>();
                if (distance <= Configuration.brakenRange.Value)
                {
                    if (playerRevamp)
                    {
                        playerRevamp.isHaunted = true;
                    }
                    if (player.helmetLight)
                        playerRevamp.lastLight = player.helmetLight;
                    // Each non-empty slot is checked for a FlashlightRevamp and then a
                    // RadarBoosterItem; an item with no radar only skips the radar step.
                    foreach (GrabbableObject item in player.ItemSlots)
                    {
                        if (item != null)
                        {
                            FlashlightRevamp flashlightRevamp = item.GetComponent<FlashlightRevamp>();
                            if (flashlightRevamp)
                            {
                                flashlightRevamp.haunted = true;
                            }
                            RadarBoosterItem radar = item.GetComponent<RadarBoosterItem>();
                            if (!radar) continue;
                            if (radar.radarEnabled)
                            {
                                radar.EnableRadarBooster(false);
                            }
                        }
                    }
                }
                else
                {
                    // Out of range the flags are cleared, so the haunted state lasts only while
                    // the player stays within brakenRange of this enemy.
                    if (playerRevamp)
                    {
                        playerRevamp.isHaunted = false;
                    }
                    if (player.helmetLight)
                        playerRevamp.lastLight = player.helmetLight;
                    foreach (GrabbableObject item in player.ItemSlots)
                    {
                        if (item != null)
                        {
                            FlashlightRevamp flashlightRevamp = item.GetComponent<FlashlightRevamp>();
                            if (flashlightRevamp)
                            {
                                flashlightRevamp.haunted = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Netcode RPC written out by hand. A direct call has __rpc_exec_stage None, so on a client
        /// or host it only serialises a call under id 1895068683; the server's handler then
        /// re-enters with stage Server and forwards to ResetAnimationClientRpc. These ids must
        /// match the ones registered in InitializeRPCS_BrakenRevamp.
        /// </summary>
        [ServerRpc(RequireOwnership =false)]
        public void ResetAnimationServerRpc()
        {
            var networkManager = base.NetworkManager;

            if ((object)networkManager != null && networkManager.IsListening)
            {
                // The sending branch runs only outside the handler; if this branch were removed,
                // clients would never reach the server.
                if (__rpc_exec_stage != __RpcExecStage.Server && (networkManager.IsClient || networkManager.IsHost))
                {
                    ServerRpcParams server_rpc_params = default(ServerRpcParams);
                    FastBufferWriter bufferWriter = __beginSendServerRpc(1895068683u, server_rpc_params, RpcDelivery.Reliable);
                    __endSendServerRpc(ref bufferWriter, 1895068683u, server_rpc_params, RpcDelivery.Reliable);
                }
                // Reached only through __rpc_handler_1895068683, which sets the stage to Server
                // before calling.
                if (__rpc_exec_stage == __RpcExecStage.Server && (networkManager.IsServer || networkManager.IsHost))
                {
                    ResetAnimationClientRpc();
                }
            }
        }
        /// <summary>
        /// The same pattern towards clients: the server sends id 1831911888, and each client's
        /// handler re-enters with stage Client and runs ResetAnimation.
        /// </summary>
        [ClientRpc]
        public void ResetAnimationClientRpc()
        {
            var networkManager = base.NetworkManager;

            if ((object)networkManager != null && networkManager.IsListening)
            {
                if (__rpc_exec_stage != __RpcExecStage.Client && (networkManager.IsServer || networkManager.IsHost))
                {
                    ClientRpcParams client_rpc_params = default(ClientRpcParams);
                    FastBufferWriter bufferWriter = __beginSendClientRpc(1831911888u, client_rpc_params, RpcDelivery.Reliable);
                    __endSendClientRpc(ref bufferWriter, 1831911888u, client_rpc_params, RpcDelivery.Reliable);
                }
                if ((__rpc_exec_stage == __RpcExecStage.Client && (networkManager.IsClient || networkManager.IsHost)))
                {
                    ResetAnimation();
                }
            }
        }
        public void ResetAnimation()
        {
            StartCoroutine(ResetAnimationCoroutine());
        }
        /// <summary>
        /// Waits 2 seconds, then tells the FlowermanAI on this object to finish its kill animation.
        /// </summary>
        public IEnumerator ResetAnimationCoroutine()
        {
            yield return new WaitForSeconds(2);
            gameObject.GetComponent<FlowermanAI>().FinishKillAnimation();
        }
        /// <summary>
        /// Trips the breaker at random: the switches are set off, the breaker is switched off, and
        /// the round's power is cut.
        /// </summary>
        public void CheckInterval()
        {
            // FindObjectOfType returns null when the level has no breaker box; the power cut is
            // then skipped.
            BreakerBox breaker = UnityEngine.Object.FindObjectOfType<BreakerBox>();
            float roll = UnityEngine.Random.value;
            // The float cast avoids integer division, which would turn any breakerChance below 100
            // into 0. For example, breakerChance 25 gives 0.25, so a roll of 0.2 trips the breaker
            // and a roll of 0.3 does not.
            if (roll < (float)Configuration.breakerChance.Value / 100 && breaker)
            {
                breaker.SetSwitchesOff();
                breaker.SwitchBreaker(false);
                breaker.roundManager.SwitchPower(false);
            }
        }
        /// <summary>
        /// angerMax is 3 unless a BreakerBoxRevamp is passed, and then it is that box's anger
        /// value.
        /// </summary>
        public void CheckAnger(BreakerBoxRevamp breakerRevamp, RoundManager roundManager, PlayerControllerB player)
        {
            int angerMax = 3;
            if (breakerRevamp)
            {
                angerMax = breakerRevamp.anger;
            }

            Diversity.mls.LogInfo("angerMax: " + angerMax);
            // With angerMax 3, levels 1 and 2 flicker all lights, level 3 runs the max-anger
            // sequence if none is pending, and levels 0 or 4 do nothing.
            if (angerLevel < angerMax && angerLevel > 0)
            {
                FlickerLightsServerRpc();
            }
            else if (angerLevel == angerMax && !isAngered)
            {
                MaxAngerServerRpc();
                // The max-anger RPC is already sent before this check, so the scream and power cut
                // happen even without a FlowermanAI; only the chase and anger mode need it.
                if (!braken) return;
                // With chaseTriggerer on, the enemy moves towards the given player, and ownership
                // moves to that player's client unless the enemy is in its kill animation or its
                // targetPlayer is the local player.
                if (Configuration.chaseTriggerer.Value && player != null)
                {
                    braken.SetMovingTowardsTargetPlayer(player);
                    if(!braken.inKillAnimation && braken.targetPlayer != GameNetworkManager.Instance.localPlayerController)
                    {
                        braken.ChangeOwnershipOfEnemy(player.actualClientId);
                    }
                }
                braken.EnterAngerModeClientRpc(Configuration.brakenAngerTime.Value);
                braken.EnterAngerModeServerRpc(Configuration.brakenAngerTime.Value);
            }
        }
        /// <summary>
        /// Finds the walkie-talkies present at the time of the call; walkie-talkies created during
        /// DelayVoice's waits are not included.
        /// </summary>
        public void TransmitWalkie(AudioClip clip)
        {
            WalkieTalkie[] walkies = UnityEngine.Object.FindObjectsOfType<WalkieTalkie>();
            StartCoroutine(DelayVoice(walkies, clip));
        }
        /// <summary>
        /// Walkies are handled one after another, and each one in use waits 2 seconds first. With
        /// three walkies in use, the last plays about 6 seconds after the call. angerLevel is
        /// checked again before each walkie, so a drop below angerMax stops the rest.
        /// </summary>
        public IEnumerator DelayVoice(WalkieTalkie[] walkies, AudioClip clip)
        {
            int angerMax = 3;
            BreakerBoxRevamp breakerRevamp = UnityEngine.Object.FindObjectOfType<BreakerBoxRevamp>();
            if (breakerRevamp)
            {
                angerMax = breakerRevamp.anger;
            }

            foreach (WalkieTalkie walkie in walkies)
            {
                if (angerLevel == angerMax)
                {
                    if (walkie.isBeingUsed)
                    {
                        yield return new WaitForSeconds(2);
                        walkie.target.PlayOneShot(clip);
                        Diversity.mls.LogInfo("Transmiting audio.");
                    }
                }
            }
        }
        /// <summary>
        /// Keeps the given AudioSource enabled for 7 seconds, then disables it.
        /// </summary>
        public IEnumerator PlayScream(AudioSource audio)
        {
            audio.enabled = true;

            yield return new WaitForSeconds(7);

            audio.enabled = false;
        }
        /// <summary>
        /// Same pattern as ResetAnimationServerRpc under id 3377798347; the server forwards to
        /// MaxAngerClientRpc.
        /// </summary>
        [ServerRpc(RequireOwnership = false)]
        public void MaxAngerServerRpc()
        {
            var networkManager = base.NetworkManager;

            if ((object)networkManager != null && networkManager.IsListening)
            {
                if (__rpc_exec_stage != __RpcExecStage.Server && (networkManager.IsClient || networkManager.IsHost))
                {
                    ServerRpcParams server_rpc_params = default(ServerRpcParams);
                    FastBufferWriter bufferWriter = __beginSendServerRpc(3377798347u, server_rpc_params, RpcDelivery.Reliable);
                    __endSendServerRpc(ref bufferWriter, 3377798347u, server_rpc_params, RpcDelivery.Reliable);
                }
                if (__rpc_exec_stage == __RpcExecStage.Server && (networkManager.IsServer || networkManager.IsHost))
                {
                    MaxAngerClientRpc();
                }
            }
        }
        [ClientRpc]
        public void MaxAngerClientRpc()
        {
            var networkManager = base.NetworkManager;

            if ((object)networkManager != null && networkManager.IsListening)
            {
                if (__rpc_exec_stage != __RpcExecStage.Client && (networkManager.IsServer || networkManager.IsHost))
                {
                    ClientRpcParams client_rpc_params = default(ClientRpcParams);
                    FastBufferWriter bufferWriter = __beginSendClientRpc(4170450167u, client_rpc_params, RpcDelivery.Reliable);
                    __endSendClientRpc(ref bufferWriter, 4170450167u, client_rpc_params, RpcDelivery.Reliable);
                }
                if ((__rpc_exec_stage == __RpcExecStage.Client && (networkManager.IsClient || networkManager.IsHost)))
                {
                    // isAngered is set before the coroutine starts, so the block covers MaxAnger's
                    // random delay as well.
                    isAngered = true;
                    StartCoroutine(MaxAnger());
                }
            }
        }
        /// <summary>
        /// After a random 0.5 to 2 second delay, it plays the scream, marks the power as
        /// permanently off and cuts it, raises each player's fear to 1, flickers each held
        /// FlashlightRevamp, and shakes the camera. Once powerOffPermanently is set, any
        /// FlickerLight that reaches its check afterwards does nothing and leaves its light in
        /// affectedLights.
        /// </summary>
        public IEnumerator MaxAnger()
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 2));
            DiversitySoundManager.PlaySound(DiversitySoundManager.SoundType.BrackenScream, true, 1, 0);
            RoundManager.Instance.powerOffPermanently = true;
            RoundManager.Instance.SwitchPower(false);
            PlayerControllerB[] players = UnityEngine.Object.FindObjectsOfType<PlayerControllerB>();
            foreach (PlayerControllerB player in players)
            {
                player.JumpToFearLevel(1f);

                foreach (GrabbableObject item in player.ItemSlots)
                {
                    if (item != null)
                    {
                        FlashlightRevamp flashlight = item.gameObject.GetComponent<FlashlightRevamp>();
                        if (flashlight)
                        {
                            StartCoroutine(flashlight.Flicker());
                        }
                    }
                }
            }
            HUDManager.Instance.ShakeCamera(ScreenShakeType.Long);
            // Cleared only after the whole sequence, so CheckAnger calls made during the delay do
            // not restart it.
            isAngered = false;
        }
        /// <summary>
        /// Same pattern under id 3234580034; the server forwards to FlickerLightsClientRpc.
        /// </summary>
        [ServerRpc(RequireOwnership = false)]
        public void FlickerLightsServerRpc()
        {
            var networkManager = base.NetworkManager;

            if ((object)networkManager != null && networkManager.IsListening)
            {
                if (__rpc_exec_stage != __RpcExecStage.Server && (networkManager.IsClient || networkManager.IsHost))
                {
                    ServerRpcParams server_rpc_params = default(ServerRpcParams);
                    FastBufferWriter bufferWriter = __beginSendServerRpc(3234580034u, server_rpc_params, RpcDelivery.Reliable);
                    __endSendServerRpc(ref bufferWriter, 3234580034u, server_rpc_params, RpcDelivery.Reliable);
                }
                if (__rpc_exec_stage == __RpcExecStage.Server && (networkManager.IsServer || networkManager.IsHost))
                {
                    FlickerLightsClientRpc();
                }
            }
        }
        /// <summary>
        /// Client side under id 1930940738. Each client picks its own random delay in
        /// FlickerAllLights, so the flicker is not in step across clients.
        /// </summary>
        [ClientRpc]
        public void FlickerLightsClientRpc()
        {
            var networkManager = base.NetworkManager;

            if ((object)networkManager != null && networkManager.IsListening)
            {
                if (__rpc_exec_stage != __RpcExecStage.Client && (networkManager.IsServer || networkManager.IsHost))
                {
                    ClientRpcParams client_rpc_params = default(ClientRpcParams);
                    FastBufferWriter bufferWriter = __beginSendClientRpc(1930940738u, client_rpc_params, RpcDelivery.Reliable);
                    __endSendClientRpc(ref bufferWriter, 1930940738u, client_rpc_params, RpcDelivery.Reliable);
                }
                if ((__rpc_exec_stage == __RpcExecStage.Client && (networkManager.IsClient || networkManager.IsHost)))
                {
                    StartCoroutine(FlickerAllLights());
                }
            }
        }
        public IEnumerator FlickerAllLights()
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 2));
            RoundManager.Instance.FlickerLights(false, false);
        }
        /// <summary>
        /// Toggles the Animator's "on" bool seven times with random 0.01 to 0.2 second gaps, ending
        /// off, then leaves the light dark before removing it from affectedLights and relighting
        /// it. If roundM is null or the power is permanently off after the first wait, nothing is
        /// toggled and the light stays listed.
        /// </summary>
        public IEnumerator FlickerLight(GameObject light, Animator animator)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.01f, 0.2f));
            if (roundM)
            {
                if (!roundM.powerOffPermanently)
                {
                    animator.SetBool("on", false);
                    yield return new WaitForSeconds(UnityEngine.Random.Range(0.01f, 0.2f));
                    animator.SetBool("on", true);
                    yield return new WaitForSeconds(UnityEngine.Random.Range(0.01f, 0.2f));
                    animator.SetBool("on", false);
                    yield return new WaitForSeconds(UnityEngine.Random.Range(0.01f, 0.2f));
                    animator.SetBool("on", true);
                    yield return new WaitForSeconds(UnityEngine.Random.Range(0.01f, 0.2f));
                    animator.SetBool("on", false);
                    yield return new WaitForSeconds(UnityEngine.Random.Range(0.01f, 0.2f));
                    animator.SetBool("on", true);
                    yield return new WaitForSeconds(UnityEngine.Random.Range(0.01f, 0.2f));
                    animator.SetBool("on", false);
                    // Integer arguments select Random.Range's int overload, whose upper bound is
                    // exclusive, so the dark phase is a whole number of seconds from 60 to 119.
                    yield return new WaitForSeconds(UnityEngine.Random.Range(60, 120));
                    // Removed just before relighting, so the next CheckLights call can pick the
                    // light again if this enemy is still in range.
                    StartOfRoundRevamp.Instance.affectedLights.Remove(light);
                    animator.SetBool("on", true);
                }
            }
        }
        /// <summary>
        /// The breaker timer runs even without a FlowermanAI. The scans stop once the enemy is
        /// dead, and the haunted flags they last set are then left as they were.
        /// </summary>
        private void Update()
        {
            interval += Time.deltaTime;
            if (interval >= 200)
            {
                interval = 0;
                CheckInterval();
            }
            if (!braken) return;
            if (!braken.isEnemyDead)
            {
                CheckLights();
                CheckPlayers();
                CheckRadars();
            }
        }

        /// <summary>
        /// Registers the RPC handlers below by id, as Netcode's post-processing does; Diversity.Awake
        /// invokes it.
        /// </summary>
        [RuntimeInitializeOnLoadMethod]
        internal static void InitializeRPCS_BrakenRevamp()
        {
            // __rpc_func_table is a Dictionary, and its Add throws on an id that is already
            // present, so this must run only once per process.
            NetworkManager.__rpc_func_table.Add(1895068683u, __rpc_handler_1895068683);
            NetworkManager.__rpc_func_table.Add(1831911888u, __rpc_handler_1831911888);
            NetworkManager.__rpc_func_table.Add(3377798347u, __rpc_handler_3377798347);
            NetworkManager.__rpc_func_table.Add(4170450167u, __rpc_handler_4170450167);
            NetworkManager.__rpc_func_table.Add(3234580034u, __rpc_handler_3234580034);
            NetworkManager.__rpc_func_table.Add(1930940738u, __rpc_handler_1930940738);
        }

        /// <summary>
        /// Each handler sets __rpc_exec_stage to Server or Client around the call, so the RPC body
        /// takes its executing branch instead of sending again, then resets it to None. None of
        /// these RPCs carry arguments, so nothing is read from reader.
        /// </summary>
        private static void __rpc_handler_1895068683(NetworkBehaviour target, FastBufferReader reader, __RpcParams rpcParams)
        {
            var networkManager = target.NetworkManager;
            if ((object)networkManager != null && networkManager.IsListening)
            {
                ((BrakenRevamp)target).__rpc_exec_stage = __RpcExecStage.Server;
                ((BrakenRevamp)target).ResetAnimationServerRpc();
                ((BrakenRevamp)target).__rpc_exec_stage = __RpcExecStage.None;
            }
        }

        /// <summary>
        /// The client-stage handler that ends in ResetAnimation on each client.
        /// </summary>
        private static void __rpc_handler_1831911888(NetworkBehaviour target, FastBufferReader reader, __RpcParams rpcParams)
        {
            var networkManager = target.NetworkManager;
            if ((object)networkManager != null && networkManager.IsListening)
            {
                ((BrakenRevamp)target).__rpc_exec_stage = __RpcExecStage.Client;
                ((BrakenRevamp)target).ResetAnimationClientRpc();
                ((BrakenRevamp)target).__rpc_exec_stage = __RpcExecStage.None;
            }
        }

        /// <summary>
        /// The server-stage handler for the max-anger request.
        /// </summary>
        private static void __rpc_handler_3377798347(NetworkBehaviour target, FastBufferReader reader, __RpcParams rpcParams)
        {
            var networkManager = target.NetworkManager;
            if ((object)networkManager != null && networkManager.IsListening)
            {
                ((BrakenRevamp)target).__rpc_exec_stage = __RpcExecStage.Server;
                ((BrakenRevamp)target).MaxAngerServerRpc();
                ((BrakenRevamp)target).__rpc_exec_stage = __RpcExecStage.None;
            }
        }

        /// <summary>
        /// The client-stage handler that sets isAngered and starts MaxAnger.
        /// </summary>
        private static void __rpc_handler_4170450167(NetworkBehaviour target, FastBufferReader reader, __RpcParams rpcParams)
        {
            var networkManager = target.NetworkManager;
            if ((object)networkManager != null && networkManager.IsListening)
            {
                ((BrakenRevamp)target).__rpc_exec_stage = __RpcExecStage.Client;
                ((BrakenRevamp)target).MaxAngerClientRpc();
                ((BrakenRevamp)target).__rpc_exec_stage = __RpcExecStage.None;
            }
        }

        /// <summary>
        /// The server-stage handler for the light-flicker request.
        /// </summary>
        private static void __rpc_handler_3234580034(NetworkBehaviour target, FastBufferReader reader, __RpcParams rpcParams)
        {
            var networkManager = target.NetworkManager;
            if ((object)networkManager != null && networkManager.IsListening)
            {
                ((BrakenRevamp)target).__rpc_exec_stage = __RpcExecStage.Server;
                ((BrakenRevamp)target).FlickerLightsServerRpc();
                ((BrakenRevamp)target).__rpc_exec_stage = __RpcExecStage.None;
            }
        }

        /// <summary>
        /// The client-stage handler that starts FlickerAllLights on each client.
        /// </summary>
        private static void __rpc_handler_1930940738(NetworkBehaviour target, FastBufferReader reader, __RpcParams rpcParams)
        {
            var networkManager = target.NetworkManager;
            if ((object)networkManager != null && networkManager.IsListening)
            {
                ((BrakenRevamp)target).__rpc_exec_stage = __RpcExecStage.Client;
                ((BrakenRevamp)target).FlickerLightsClientRpc();
                ((BrakenRevamp)target).__rpc_exec_stage = __RpcExecStage.None;
            }
        }
    }
}
