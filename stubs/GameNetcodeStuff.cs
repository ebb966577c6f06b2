// Stand-in for the host game's player controller (GameNetcodeStuff.PlayerControllerB): plain
// fields, and the calls the plug-in makes doing the plain thing their names say. Not the game's code.
using Unity.Netcode;
using UnityEngine;
using UnityEngine.InputSystem;

namespace GameNetcodeStuff
{
    public class PlayerControllerB : NetworkBehaviour
    {
        public string playerUsername = "Player";
        public ulong playerClientId, actualClientId;
        public int health = 100;
        public bool isPlayerDead, isPlayerControlled = true;
        public float fearLevel, insanityLevel, maxInsanityLevel = 50, movementSpeed = 4.6f, carryWeight = 1, drunkness;
        public Light helmetLight;
        public Transform thisPlayerBody, playerGlobalHead;
        public AudioSource currentVoiceChatAudioSource;
        public GrabbableObject[] ItemSlots = new GrabbableObject[4];
        public DeadBodyInfo deadBody;

        private void Start() { }

        /// <summary>The player pressed the interact key.</summary>
        public void Interact_performed(InputAction.CallbackContext context) { }

        public void JumpToFearLevel(float targetFearLevel) => fearLevel = targetFearLevel;

        public void TeleportPlayer(Vector3 pos) => transform.position = pos;

        public void DamagePlayer(int damageNumber, bool hasDamageSFX = true, bool callRPC = true, CauseOfDeath causeOfDeath = CauseOfDeath.Unknown,
            int deathAnimation = 0, bool fallDamage = false, Vector3 force = default)
        {
            if (isPlayerDead) return;
            health -= damageNumber;
            if (health <= 0) KillPlayer(force, true, causeOfDeath);
        }

        /// <summary>Kills the player, unless it is the local player while local death is not
        /// allowed, and leaves a body of six limbs where the player stood.</summary>
        public void KillPlayer(Vector3 bodyVelocity, bool spawnBody = true, CauseOfDeath causeOfDeath = CauseOfDeath.Unknown)
        {
            if (isPlayerDead || (this == StartOfRound.Instance.localPlayerController && !StartOfRound.Instance.allowLocalPlayerDeath)) return;
            isPlayerDead = true;
            health = 0;
            if (!spawnBody) return;
            deadBody = new GameObject(playerUsername + " body").AddComponent<DeadBodyInfo>();
            deadBody.transform.position = transform.position;
            deadBody.grabBodyObject = deadBody.gameObject.AddComponent<GrabbableObject>();
            deadBody.bodyParts = new Rigidbody[6];
            for (var i = 0; i < deadBody.bodyParts.Length; i++)
            {
                var limb = new GameObject("limb " + i);
                limb.AddComponent<BoxCollider>();
                limb.transform.SetParent(deadBody.transform, false);
                deadBody.bodyParts[i] = limb.AddComponent<Rigidbody>();
            }
        }
    }
}
