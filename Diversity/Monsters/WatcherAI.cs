/*
 * Runs a vent-dwelling monster. It starts hidden and keeps trying to claim a random free, closed
 * vent. Once it holds a vent it is shown and waits until a player touches its detector. It then
 * screams, reaches for the player and kills whoever its hand grabs, then slams the body and
 * screams through nearby vents. After that it leaves the vent and hides again. Each state change
 * goes through a ServerRpc, then a ClientRpc, then a local method, so every client runs the same
 * logic, while IsOwner checks decide who sends requests. isHidden and inAnimation together make up
 * IsBusy, which blocks anger, hits and vent resets during a sequence.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Diversity.Misc;
using GameNetcodeStuff;
using Unity.Collections;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.VFX;

namespace Diversity.Monsters
{
    /// <summary>
    /// The grab-and-slam sequence is tracked on each client by tryingToGrab, grabbingPlayer,
    /// deadBody, currentSlam and finishedSlamming; FinishAnimation clears them.
    /// </summary>
    public class WatcherAI : DiversityAI
    {
        // Variables
        [Header("Watcher AI")]
        public Transform hand;
        public RuntimeAnimatorController newAnimator;
        public Material tunnelMat;
        /// <summary>
        /// Transform the grabbed dead body is attached to in WaitForBody.
        /// </summary>
        public Transform grabPoint;
        /// <summary>
        /// IK goal for the hand; Update copies targetPoint's position into it each frame.
        /// </summary>
        public Transform ikTarget;
        [HideInInspector]
        public Transform targetPoint;

        public AudioSource breathing;

        public VisualEffect blood, bloodSlam, smoke;

        /// <summary>
        /// Default of 2 matches SetSlamAmount's baseline, where slamSpeed stays 1.
        /// </summary>
        private int slamAmount = 2;
        private float slamSpeed = 1f;
        /// <summary>
        /// Counts Slam calls in the current sequence and is compared against slamAmount - 1.
        /// </summary>
        private int currentSlam = 0;
        private bool finishedSlamming = false;
        private bool tryingToGrab = false;
        private bool grabbingPlayer = false;
        /// <summary>
        /// Seconds since the last scream or hit sound; HitSound and AngerWatcher reset it.
        /// </summary>
        private float inactiveTime = 0f;
        private DeadBodyInfo deadBody;
        private EnemyVent currentVent;
        /// <summary>
        /// Holds the vent's own spawnTime while FoundVent overwrites it, so ResetCurrentVent can
        /// put it back.
        /// </summary>
        private float oldTimer;
        /// <summary>
        /// True while the Watcher holds no vent; DoAiInterval keeps lurking for a vent while it is
        /// set.
        /// </summary>
        private bool isHidden;
        /// <summary>
        /// Set from anger until FinishAnimation or PlayScreamInAllVents clears it.
        /// </summary>
        private bool inAnimation;

        public override void Awake()
        {
            base.Awake();
            breathing.maxDistance = 8f;
            breathing.spread = 25f;
            blood.playRate = 1.5f;
            bloodSlam.playRate = 1.5f;
        }

        public override void Start()
        {
            // Init
            base.Start();
            // Set on every client, not only the owner, so all of them treat the Watcher as busy
            // until FoundVent runs.
            isHidden = true; // Set Watcher state

            if (IsOwner)
            {
                // Hide from player vision and scan
                ChangeCollidersStateServerRpc(false);
                // Only the owner sends these requests, because the server broadcasts each one to
                // every client.
                ChangeMeshesStateServerRpc(false);
            }
            // Find a vent to attach to if spawned loose! 
            if(isHidden && IsOwner) LurkForVentServerRpc();
        }

        public override void Update()
        {
            base.Update();
            inactiveTime += Time.deltaTime;

            // Set hand target position
            if (targetPoint != null)
            {
                // targetPoint is a bone on the target player set in GracePeriod, so the hand keeps
                // tracking a moving player.
                ikTarget.position = targetPoint.position;
            }

            // Performance saving! Leave the vent if inactive for 1 minute
            if (inactiveTime >= 60f)
            {
                // Zeroed before the request so it doesn't fire every frame; if ResetCurrentVent
                // returns early because the Watcher is busy or hidden, the timer simply starts
                // over.
                inactiveTime = 0f;
                if(IsOwner) ResetCurrentVentServerRpc();
            }

            // Breathing is paused while hidden or mid-sequence and resumes once idle in a vent.
            if (IsBusy() && breathing.isPlaying) breathing.Pause();
            else if (!IsBusy() && !breathing.isPlaying) breathing.Play();
        }

        // Interactions
        public override void OnHit(PlayerControllerB player, int damage, AICollisionDetection source)
        {
            // Init Damage
            base.OnHit(player, damage, source);

            // Hits during a sequence or while hidden do nothing beyond the base damage handling.
            if (IsBusy()) return;

            if(source.sourceName == "Vent")
            {
                // Hitting the vent has a chance to anger it
                if(Random.value <= 0.1f)
                {
                    // About 10% of vent hits anger it with the faster timing.
                    if (IsOwner) AngerWatcherServerRpc(player.playerClientId, true);
                }
                // Otherwise hitting the vent scares it away
                else
                {
                    // Both requests allow non-owners, so any client whose player hits the vent can
                    // scare the Watcher off.
                    HitSoundServerRpc();
                    ResetCurrentVentServerRpc();
                }
            }          
        }

        // Player interactions
        public override void OnPlayerCollide(PlayerControllerB player, AICollisionDetection source)
        {
            // Init Collide
            base.OnPlayerCollide(player, source);

            switch (source.sourceName)
            {
                case "PlayerDetector":
                    // Player Collide - 50% chance of a faster attack
                    if (IsBusy()) return;
                    // Random.value > 0.5f picks the faster timing about half the time.
                    if (IsOwner) AngerWatcherServerRpc(player.playerClientId, Random.value > 0.5f);
                    break;
                case "Hand":
                    // Hand Collide - Grabs player while grabbing, otherwise damages local player
                    if(IsOwner && tryingToGrab)
                    {
                        // The hand only grabs inside the window GracePeriod opens, and only the
                        // owner sends the request.
                        GrabPlayerServerRpc(player.playerClientId);
                    }
                    // Outside the grab window, each client damages only its own player: 50 damage
                    // with a downward force.
                    if (!tryingToGrab && player.IsOwner) player.DamagePlayer(50, true, true, CauseOfDeath.Bludgeoning, 0, false, Vector3.down * 10f);
                    break;
            }
        }
        
        // Watcher Sounds
        [ServerRpc(RequireOwnership = false)]
        public void HitSoundServerRpc()
        {
            HitSoundClientRpc();
        }

        [ClientRpc]
        public void HitSoundClientRpc()
        {
            HitSound();
        }

        public void HitSound()
        {
            inactiveTime = 0f;
            // The returned source gets its own reverb filter, configured in the block below.
            AudioSource source = DiversitySoundManager.PlaySound(DiversitySoundManager.SoundType.WatcherScreamHit, true, 1f, 0.5f, false, currentVent.transform.position, null, 64f, 0f, 7f);
            AudioReverbFilter reverb = source.gameObject.AddComponent<AudioReverbFilter>();
            {
                // The User preset makes the reverb use the custom values set next.
                reverb.reverbPreset = AudioReverbPreset.User;
                reverb.dryLevel = 0f;
                reverb.room = 0f;
                reverb.roomHF = 0f;
                reverb.roomLF = 0f;
                reverb.decayTime = 5f;
                reverb.decayHFRatio = 0.5f;
                reverb.reflectionsLevel = -1000f;
                reverb.reflectionsDelay = 0f;
                reverb.reverbLevel = 0f;
                reverb.reverbDelay = 0.04f;
                reverb.hfReference = 5000f;
                reverb.lfReference = 250f;
                reverb.diffusion = 100f;
                reverb.density = 100f;
            };
        }

        [ServerRpc]
        public void AngerWatcherServerRpc(ulong id, bool faster = false)
        {
            AngerWatcherClientRpc(id, faster);
        }

        [ClientRpc]
        public void AngerWatcherClientRpc(ulong id, bool faster = false)
        {
            // Looks up the player by the id sent with the request.
            AngerWatcher(StartOfRound.Instance.allPlayerScripts[id], faster);
        }

        public void AngerWatcher(PlayerControllerB player, bool faster = false)
        {
            if (IsBusy()) return;

            // Set before any waiting so repeated anger or hit calls are rejected by IsBusy
            // straight away.
            inAnimation = true;

            float offset = 0f;

            // Delay initial scream
            if (faster)
            {
                // The offset both shortens the grace wait and is passed along with the scream. For
                // example, an offset of 0.5 leaves a 0.15 s wait instead of 0.65 s.
                offset = Random.Range(0.3f, 0.65f);
            }

            // Play centered scream
            inactiveTime = 0f;
            // After this sound, the owner picks the slam count. Random.Range(2, 4) on ints gives 2
            // or 3, and the multiplier is clamped to 1–2. For example, 3 × 1.5 = 4.5, which
            // Mathf.RoundToInt rounds to the even value 4, so counts run from 2 to 6.
            DiversitySoundManager.PlaySound(DiversitySoundManager.SoundType.WatcherScream, true, 1f, 0.5f, false, currentVent.transform.position, 32f, offset, 0f);

            // Set amount of smashes
            if(IsOwner) SetSlamAmountServerRpc(Mathf.RoundToInt(Random.Range(2, 4) * Mathf.Clamp(Configuration.watcherSlamMultiplier.Value, 1f, 2f)));

            // Wait before movement
            StartCoroutine(GracePeriod(player, offset));
            Diversity.mls.LogDebug($"{enemyName} has been angered by {player.playerUsername}! Faster: {faster} | {offset}");

        }

        // Wait for grace period
        public IEnumerator GracePeriod(PlayerControllerB player, float offset = 0f)
        {
            // Clamp01 keeps the wait between 0 and 1 s; without the faster timing it is 0.65 s.
            yield return new WaitForSeconds(Mathf.Clamp01(0.65f - offset));
            // Aims hand (Local coordinates)
            targetPoint = player.transform.Find("ScavengerModel/metarig/spine/spine.001/spine.002");
            enemyAnimator.SetTrigger("Open");
            DiversitySoundManager.PlaySound(DiversitySoundManager.SoundType.VentHit, true, 1f, 0.5f, false, currentVent.transform.position, 32f, 0f, 0f).pitch = Random.Range(0.9f, 1.1f);
            // Only a local player within 32 units of the vent gets the camera shake.
            if (Vector3.Distance(currentVent.transform.position, StartOfRound.Instance.localPlayerController.transform.position) < 32f)
            {
                HUDManager.Instance.ShakeCamera(ScreenShakeType.Big);
            }
            enemyAnimator.SetTrigger("Grab");
            // Opens the grab window that OnPlayerCollide checks for the "Hand" source; SetSpeed
            // and GrabPlayer close it.
            tryingToGrab = true;
        }

        // Grab player request from owner
        [ServerRpc]
        public void GrabPlayerServerRpc(ulong id)
        {
            GrabPlayerClientRpc(id);
        }

        // Grab player on every client
        [ClientRpc]
        public void GrabPlayerClientRpc(ulong id)
        {
            GrabPlayer(StartOfRound.Instance.allPlayerScripts[id]);
        }

        public void GrabPlayer(PlayerControllerB player)
        {
            // Stops repeated hand collisions or duplicate requests from starting a second grab
            // while a body is held.
            if (grabbingPlayer || deadBody != null) return;
            grabbingPlayer = true;
            tryingToGrab = false;          
            Diversity.mls.LogDebug($"{enemyName} is grabbing {player.playerUsername}!");
            // Only the client that owns the player kills it; every client then waits for the body
            // in WaitForBody.
            if (player.IsOwner) player.KillPlayer(Vector3.zero, true, CauseOfDeath.Crushing);
            // Grab Dead Body
            StartCoroutine(WaitForBody(player));
        }

        // "Async" function to wait for body
        public IEnumerator WaitForBody(PlayerControllerB player)
        {
            // Polls every frame until the player's deadBody is set by the kill.
            yield return new WaitUntil(() => player.deadBody != null);
            Diversity.mls.LogDebug("Dead body found!!");
            deadBody = player.deadBody;
            deadBody.attachedTo = grabPoint.transform;
            // Pins the body to grabPoint by a fixed entry of bodyParts.
            deadBody.attachedLimb = deadBody.bodyParts[5];
            deadBody.matchPositionExactly = true;
            // These three flags keep players and enemies from taking the body while it is held.
            deadBody.canBeGrabbedBackByPlayers = false;
            deadBody.grabBodyObject.grabbable = false;
            deadBody.grabBodyObject.grabbableToEnemies = false;
            blood.SendEvent("OnPlay");

            // Remove collisions
            foreach (Rigidbody rb in deadBody.bodyParts)
            {
                // -1 sets every bit of the mask, so the body's colliders ignore all layers while
                // held.
                rb.GetComponent<Collider>().excludeLayers = -1;
            }

            // Play scream when the body is grabbed
            PlayHumanScream();
        }

        // Search for vent when spawned loose
        public override void DoAiInterval()
        {
            base.DoAiInterval();
            // Retries the vent search on each AI interval until FoundVent clears isHidden.
            if(isHidden && IsOwner) LurkForVentServerRpc();
        }

        
        // Lurk for valid vent
        [ServerRpc]
        public void LurkForVentServerRpc()
        {
            LurkForVentClientRpc();
        }

        [ClientRpc]
        public void LurkForVentClientRpc()
        {
            LurkForVent();
        }

        public void LurkForVent()
        {
            Diversity.mls.LogDebug($"Watcher is lurking for a vent!");
            // Every client runs this, but only the owner picks a vent; the others learn the result
            // through FoundVentClientRpc.
            if (IsOwner)
            {
                // Open vent list
                EnemyVent[] newVents = RoundManager.Instance.allEnemyVents.Where(x => !x.occupied && !x.ventIsOpen).ToArray();
                // Candidates are vents that are neither occupied nor open.
                Diversity.mls.LogDebug(newVents.Length);
                // Assume vent
                if (newVents.Length > 0)
                {
                    // The int overload of Random.Range excludes its upper bound, so any candidate
                    // index can come up. If the chosen vent fails IsVanillaVent, nothing happens
                    // and the next interval tries again.
                    EnemyVent vent = newVents[Random.Range(0, newVents.Length)];
                    if (!IsVanillaVent(vent)) return;
                    FoundVentServerRpc(vent.GetComponent<NetworkObject>());
                }
            }
        }

        [ServerRpc]
        public void FoundVentServerRpc(NetworkObjectReference netRef)
        {
            FoundVentClientRpc(netRef);
        }

        [ClientRpc]
        public void FoundVentClientRpc(NetworkObjectReference netRef)
        {
            // Both failure paths only log; the Watcher stays hidden and keeps lurking.
            if (netRef.TryGet(out NetworkObject obj))
            {
                if (obj.TryGetComponent(out EnemyVent ventCheck))
                {
                    FoundVent(ventCheck);
                }
                else
                {
                    Diversity.mls.LogDebug("Referenced vent not found!");
                }
            }
            else
            {
                Diversity.mls.LogDebug("Referenced vent not found!");
            }
        }

        /// <summary>
        /// All four child and name checks must pass for a vent to be used.
        /// </summary>
        public bool IsVanillaVent(EnemyVent vent)
        {
            // Validate if it is a valid vanilla vent (Non blocked)
            if (vent.transform.Find("Hinge/VentCover") == null ||
            !vent.gameObject.name.Contains("VentEntrance") ||
            vent.transform.Find("ventTunnel") == null ||
            vent.transform.Find("VentCoverRim") == null)
                return false;
            return true;
        }

        public void FoundVent(EnemyVent vent)
        {
            currentVent = vent;
            // Set Vent Previous State
            oldTimer = currentVent.spawnTime;
            // Set Vent State
            currentVent.occupied = true;
            // The vent is disabled and its spawnTime is set to float.MaxValue; ResetCurrentVent
            // restores both.
            currentVent.enabled = false;
            currentVent.spawnTime = float.MaxValue;

            // Set Watcher state
            isHidden = false;
            // The vent object stays inactive until ResetCurrentVent reactivates it.
            currentVent.gameObject.SetActive(false);

            if (IsOwner)
            {
                // Set position/rotation of Body to vent
                transform.SetParent(currentVent.transform, true);
                transform.localPosition = Vector3.zero;
                transform.localRotation = Quaternion.Euler(0f, 90, -90);
                transform.SetParent(null, true);

                // Sync transform
                SyncTransformServerRpc(transform.position, transform.rotation);

                // Show monster
                ChangeCollidersStateServerRpc(true);
                ChangeMeshesStateServerRpc(true);
            }

            Diversity.mls.LogDebug($"Watcher found a vent!");
        }

        // Speed ajustments
        public void SetSpeed()
        {
            // Also closes the grab window, so a hand collision from here on damages instead of
            // grabbing.
            enemyAnimator.speed = slamSpeed;
            tryingToGrab = false;
        }

        public void ResetSpeed()
        {
            enemyAnimator.speed = 1;
        }

        // Stomp ground!
        public void Slam()
        {
            // The sound, smoke and camera shake play on every client that runs Slam.
            DiversitySoundManager.PlaySound(DiversitySoundManager.SoundType.GroundSlam, true, 1f, 0.5f, false, hand.position, 32f, 0f, 0f);
            smoke.SendEvent("OnPlay");
            if (deadBody != null)
            {
                DiversitySoundManager.PlaySound(DiversitySoundManager.SoundType.BloodSplat, true, 1f, 0.5f, false, hand.position, 32f, 0f, 0f);
                bloodSlam.SendEvent("OnPlay");
            }

            // Shake player's camera
            float distanceToHand = Vector3.Distance(hand.position, StartOfRound.Instance.localPlayerController.transform.position);
            // The shake reaches local players within 32 units of the hand.
            if (distanceToHand < 32f)
            {
                HUDManager.Instance.ShakeCamera(ScreenShakeType.Big);
            }
            // Damaging player
            if(distanceToHand < 4f)
            {
                Vector3 vel = (hand.position - StartOfRound.Instance.localPlayerController.transform.position).normalized;
                // Damage is 8 − 2 × distance, rounded: 1 unit gives 6 and 3.5 units gives 1. The
                // force points from the player toward the hand.
                StartOfRound.Instance.localPlayerController.DamagePlayer(Mathf.RoundToInt(8f - distanceToHand * 2), true, true, CauseOfDeath.Bludgeoning, 0, false, vel * 10f);
            }

            // Check if we're finished slamming
            if(!finishedSlamming) currentSlam++;
            // Idle fires after slamAmount − 1 calls. For example, slamAmount 2 triggers it on the
            // first call and slamAmount 4 on the third.
            if(currentSlam >= slamAmount - 1)
            {
                finishedSlamming = true;
                currentSlam = 0;
                enemyAnimator.SetTrigger("Idle");
            }    
        }

        // Calculates slam amount
        [ServerRpc]
        public void SetSlamAmountServerRpc(int slams)
        {
            SetSlamAmountClientRpc(slams);
        }

        [ClientRpc]
        public void SetSlamAmountClientRpc(int slams)
        {
            SetSlamAmount(slams);
        }

        public void SetSlamAmount(int slams)
        {
            slamAmount = slams; // Animations are set to 2
            // Each slam beyond 2 adds 35% playback speed: 2 gives 1, 3 gives 1.35 and 6 gives 2.4.
            slamSpeed = 1 + 0.35f * (slams - 2);
        }

        // Dissapear after use!
        [ServerRpc(RequireOwnership = false)]
        public void ResetCurrentVentServerRpc()
        {
            // Ownership is not required, because scaring from a vent hit starts on any client.
            ResetCurrentVentClientRpc();
        }

        [ClientRpc]
        public void ResetCurrentVentClientRpc()
        {
            ResetCurrentVent();
        }

        public void ResetCurrentVent()
        {
            // Vent resets are ignored mid-sequence, while already hidden, or with no vent held.
            if (IsBusy() || isHidden || currentVent == null) return;
            isHidden = true;

            // Reset vent
            currentVent.occupied = false;
            currentVent.ventIsOpen = false;
            // Restores the spawnTime saved in FoundVent.
            currentVent.spawnTime = oldTimer;
            currentVent.enabled = true;
            currentVent.gameObject.SetActive(true);

            // Clear current vent
            currentVent = null;

            // Only the owner sends the hide requests, which hide the Watcher on every client.
            if (IsOwner)
            {
                // Hide again
                ChangeCollidersStateServerRpc(false);
                ChangeMeshesStateServerRpc(false);
            }
        }

        public void CloseVent()
        {
            enemyAnimator.SetTrigger("Close");
        }

        // Scream Timings
        public void PlayHumanScream()
        {
            DiversitySoundManager.PlaySound(DiversitySoundManager.SoundType.Stab, true, 1f, 0.5f, false, hand.position, hand, 32f, 0f, 0f);
        }

        public void RandomDelayScream()
        {
            // Runs the vent bang, the screams and the leave sequence as a coroutine.
            StartCoroutine(DelayedScream());
        }

        // Calls animation reset (from server)
        [ServerRpc(RequireOwnership = false)]
        public void FinishAnimationServerRpc()
        {
            // Ownership is not required, so any client may send the finish request.
            FinishAnimationClientRpc();
        }

        // Resets animation (And stops animation for everyone)
        [ClientRpc]
        public void FinishAnimationClientRpc()
        {
            FinishAnimation();
        }

        public void FinishAnimation()
        {
            Diversity.mls.LogDebug($"{enemyName} is finishing its animation!");
            inAnimation = false;
            grabbingPlayer = false;
            finishedSlamming = false;
            // With a body held, the Watcher stays busy while DelayedScream plays out and the body
            // is deactivated. With no body, it becomes idle in the vent at once.
            if (deadBody)
            {
                inAnimation = true;
                RandomDelayScream();
                deadBody.DeactivateBody(false);
                deadBody = null;
            }
            Diversity.mls.LogDebug(inAnimation);
        }

        // Busy state
        public bool IsBusy()
        {
            // Busy means either not attached to a vent or partway through the attack sequence.
            if (isHidden || inAnimation) return true;
            return false;
        }

        // Play screaming sounds
        public void PlayScreamInAllVents()
        {
            // One pitch is picked per call and shared by every vent's screech.
            float alteredPitch = Random.Range(0.9f, 1.1f);

            foreach (EnemyVent vent in RoundManager.Instance.allEnemyVents)
            {
                // Max Volume is 0.8
                var maxVolume = 0.8f;
                // Volume falls off over a distance of 250
                var volumeOffset = maxVolume - Mathf.Clamp(Vector3.Distance(currentVent.transform.position, vent.transform.position) / 250, 0, maxVolume);
                // For example, a vent 50 units away gets 0.8 − 0.2 = 0.6 volume and a 13800 Hz
                // cutoff. Vents 200 or more units away get 0 and are skipped.
                if (volumeOffset > 0f)
                {
                    // Each scream plays from its own vent. The volume and filtering depend on
                    // that vent's distance from currentVent.
                    AudioSource source = DiversitySoundManager.PlaySound(DiversitySoundManager.SoundType.WatcherScreech, true, volumeOffset, 0.5f, false, vent.transform.position, 64f, 0f, 0f);
                    source.pitch = alteredPitch;
                    source.gameObject.AddComponent<AudioLowPassFilter>().cutoffFrequency = volumeOffset * 23000;
                    source.gameObject.AddComponent<AudioReverbFilter>();
                }
            }
            // Set state back to vent mode
            inAnimation = false;
            // DelayedScream sends the same request right after this. When the second one arrives,
            // isHidden is already set, so ResetCurrentVent returns early.
            if (IsOwner)
                ResetCurrentVentServerRpc();
        }

        private IEnumerator DelayedScream()
        {
            // Delay vent close sound little bit
            yield return new WaitForSeconds(0.2f);

            DiversitySoundManager.PlaySound(DiversitySoundManager.SoundType.VentBanging, true, 1f, 0.5f, false, currentVent.transform.position, 32f, 0f, 0f);

            // Random delay between 4-5s before screams
            yield return new WaitForSeconds(3f + Random.Range(1f, 2f));
            // Random.Range(1f, 2f) makes the total wait after the bang 4 to 5 s.
            PlayScreamInAllVents();

            if (IsOwner)
            {
                ResetCurrentVentServerRpc();
            }
        }
    }
}
