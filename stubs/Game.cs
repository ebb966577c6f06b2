// Stand-in for the host game's own classes (its Assembly-CSharp, global namespace): plain fields,
// the methods the plug-in patches declared on the very class it patches, and the methods it calls
// making the plain state change their names say. Not the game's code.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameNetcodeStuff;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Audio;

public enum CauseOfDeath { Unknown, Bludgeoning, Crushing, Strangulation }

public enum ScreenShakeType { Big, Long }

public enum LevelWeatherType { None, Foggy }

/// <summary>What a player's hit reaches on an object that can be hit.</summary>
public interface IHittable
{
    bool Hit(int force, Vector3 hitDirection, PlayerControllerB playerWhoHit = null, bool playHitSFX = false, int hitID = -1);
}

public class EnemyType : ScriptableObject { }

public class SpawnableEnemyWithRarity
{
    public EnemyType enemyType;
    public int rarity;
}

public class SelectableLevel : ScriptableObject
{
    public List<SpawnableEnemyWithRarity> Enemies = new();
    public List<SpawnableEnemyWithRarity> OutsideEnemies = new();
    public string riskLevel = "B";
}

public class StartOfRound : NetworkBehaviour
{
    public static StartOfRound Instance;
    public PlayerControllerB[] allPlayerScripts = { };
    public PlayerControllerB localPlayerController;
    public bool allowLocalPlayerDeath = true;
    public int connectedPlayersAmount;
    public int collidersAndRoomMaskAndDefault = 1;
    public SelectableLevel[] levels = { };

    private void Awake() => Instance = this;

    private void Start() { }
}

public class RoundManager : NetworkBehaviour
{
    public static RoundManager Instance;
    public StartOfRound playersManager;
    public SelectableLevel currentLevel;
    public EnemyVent[] allEnemyVents = { };
    public List<Light> allPoweredLights = new();
    public List<Animator> allPoweredLightsAnimators = new();
    public bool powerOffPermanently;

    private void Awake() => Instance = this;

    private void Start() => playersManager = StartOfRound.Instance;

    /// <summary>The level is generated and its objects are in place.</summary>
    public void FinishGeneratingLevel() => RefreshLightsList();

    /// <summary>Collects the level's powered lights: each "PoweredLight" object's Animator and the
    /// Light under it.</summary>
    public void RefreshLightsList()
    {
        var powered = GameObject.FindGameObjectsWithTag("PoweredLight");
        allPoweredLightsAnimators = powered.Select(p => p.GetComponent<Animator>()).ToList();
        allPoweredLights = powered.Select(p => p.GetComponentInChildren<Light>()).ToList();
    }

    public void SwitchPower(bool on)
    {
        if (on && powerOffPermanently) return;
        foreach (var animator in allPoweredLightsAnimators) animator.SetBool("on", on);
    }

    /// <summary>
    /// Both flags are ignored here and every powered light's Animator gets the trigger; the game's
    /// flicker also reaches players' flashlights when asked.
    /// </summary>
    public void FlickerLights(bool flickerFlashlights = false, bool disableFlashlights = false)
    {
        foreach (var animator in allPoweredLightsAnimators) animator.SetTrigger("Flicker");
    }
}

public class GameNetworkManager : MonoBehaviour
{
    public static GameNetworkManager Instance;
    public PlayerControllerB localPlayerController;

    private void Awake() => Instance = this;

    private void Start() { }
}

public class SoundManager : NetworkBehaviour
{
    public static SoundManager Instance;
    public AudioMixer diageticMixer;

    private void Awake() => Instance = this;

    private void Start() { }
}

public class HUDManager : NetworkBehaviour
{
    public static HUDManager Instance;
    public readonly List<ScreenShakeType> shakes = new();

    private void Awake() => Instance = this;

    /// <summary>
    /// Only records the shake type; the game's plays a camera shake on screen.
    /// </summary>
    public void ShakeCamera(ScreenShakeType shakeType) => shakes.Add(shakeType);
}

public class TimeOfDay : NetworkBehaviour
{
    public static TimeOfDay Instance;
    public float normalizedTimeOfDay;
    public LevelWeatherType currentLevelWeather;

    private void Awake() => Instance = this;
}

public class ScanNodeProperties : MonoBehaviour
{
    public string headerText, subText;
    public int nodeType, maxRange, minRange;
}

public class BreakerBox : NetworkBehaviour
{
    public RoundManager roundManager;
    public bool isPowerOn = true;

    private void Start() => roundManager = RoundManager.Instance;

    public void SwitchBreaker(bool on)
    {
        isPowerOn = on;
        roundManager.SwitchPower(on);
    }

    public void SetSwitchesOff() => isPowerOn = false;
}

public class EnemyVent : NetworkBehaviour
{
    public bool occupied, ventIsOpen;
    public float spawnTime;
}

public class SteamValveHazard : NetworkBehaviour
{
    public bool valveHasBurst, valveHasBeenRepaired;
    public float currentFogSize = 3;

    private void Start() { }
}

public class DeadBodyInfo : MonoBehaviour
{
    public Transform attachedTo;
    public Rigidbody attachedLimb;
    public Rigidbody[] bodyParts = { };
    public bool matchPositionExactly, canBeGrabbedBackByPlayers = true;
    public GrabbableObject grabBodyObject;

    private void Update()
    {
        if (attachedTo) transform.position = attachedTo.position;
    }

    public void DeactivateBody(bool setActive) => gameObject.SetActive(setActive);
}

public class GrabbableObject : NetworkBehaviour
{
    public bool grabbable = true, grabbableToEnemies = true, isHeld;
    public PlayerControllerB playerHeldBy;

    public virtual void Start() { }

    /// <summary>A held item is carried in its holder's hands.</summary>
    public virtual void Update()
    {
        // Moves the item to the holder's own position; the game's places it at the holder's hand
        // in LateUpdate.
        if (isHeld && playerHeldBy) transform.position = playerHeldBy.transform.position;
    }

    public virtual void EquipItem() { }
}

public class FlashlightItem : GrabbableObject
{
    public Light flashlightBulb;

    public override void Start() => base.Start();

    public override void Update() => base.Update();
}

public class WalkieTalkie : GrabbableObject
{
    public bool isBeingUsed;
    public AudioSource target;
}

public class RadarBoosterItem : GrabbableObject
{
    public bool radarEnabled;

    public override void Start() => base.Start();

    public void EnableRadarBooster(bool enable) => radarEnabled = enable;
}

public class LungProp : GrabbableObject
{
    public bool isLungDocked = true;

    /// <summary>Taken in hand, the apparatus is out of its machine.</summary>
    public override void EquipItem() => isLungDocked = false;
}

public class EnemyAI : NetworkBehaviour
{
    public NavMeshAgent agent;
    public bool isEnemyDead, movingTowardsTargetPlayer;
    public PlayerControllerB targetPlayer, inSpecialAnimationWithPlayer;
    public float stunNormalizedTimer;

    public virtual void Start() => agent = GetComponent<NavMeshAgent>();

    /// <summary>
    /// Does nothing here, whereas the game's base Update runs each enemy's shared per-frame work,
    /// such as position syncing.
    /// </summary>
    public virtual void Update() { }

    /// <summary>The player behind the collider, if the enemy can touch them now.</summary>
    public PlayerControllerB MeetsStandardPlayerCollisionConditions(Collider other, bool inKillAnimation = false, bool overrideIsInsideFactoryCheck = false)
    {
        var player = other.GetComponent<PlayerControllerB>();
        // Any living player behind the collider passes, and overrideIsInsideFactoryCheck is
        // ignored; the game's check also requires the local player and that enemy and player are
        // on the same side of the facility.
        if (isEnemyDead || inKillAnimation || stunNormalizedTimer > 0 || !player || player.isPlayerDead) return null;
        return player;
    }

    public virtual void OnCollideWithPlayer(Collider other) { }

    public virtual void HitEnemy(int force = 1, PlayerControllerB playerWhoHit = null, bool playHitSFX = false, int hitID = -1) { }

    public void SetMovingTowardsTargetPlayer(PlayerControllerB playerScript)
    {
        targetPlayer = playerScript;
        movingTowardsTargetPlayer = true;
    }

    /// <summary>
    /// Sets the owner at once on this behaviour; in the game the change goes through the server and
    /// the NetworkObject.
    /// </summary>
    public void ChangeOwnershipOfEnemy(ulong newOwnerClientId) => OwnerClientId = newOwnerClientId;
}

public class FlowermanAI : EnemyAI
{
    public bool inKillAnimation, startingKillAnimationLocalClient, carryingPlayerBody, isInAngerMode;
    public float angerMeter;
    public AudioSource crackNeckAudio;

    public override void Start() => base.Start();

    /// <summary>Contact starts the kill: the bracken takes hold of the player.</summary>
    public override void OnCollideWithPlayer(Collider other)
    {
        var player = MeetsStandardPlayerCollisionConditions(other, inKillAnimation || startingKillAnimationLocalClient || carryingPlayerBody);
        if (!player) return;
        inKillAnimation = true;
        inSpecialAnimationWithPlayer = player;
        StartCoroutine(killAnimation());
    }

    /// <summary>Carries the player off, cracks the neck, and the player dies.</summary>
    private IEnumerator killAnimation()
    {
        carryingPlayerBody = true;
        yield return new WaitForSeconds(1);
        crackNeckAudio.Play();
        yield return new WaitForSeconds(0.5f);
        if (inSpecialAnimationWithPlayer) inSpecialAnimationWithPlayer.KillPlayer(Vector3.zero, true, CauseOfDeath.Strangulation);
    }

    public void FinishKillAnimation(bool carryingBody = false)
    {
        inKillAnimation = carryingPlayerBody = false;
        inSpecialAnimationWithPlayer = null;
        crackNeckAudio.Stop();
    }

    public void EnterAngerModeServerRpc(float angerTime) => EnterAngerModeClientRpc(angerTime);

    public void EnterAngerModeClientRpc(float angerTime)
    {
        isInAngerMode = true;
        angerMeter = angerTime;
    }
}

public class BlobAI : EnemyAI
{
    public float timeSinceHittingLocalPlayer = 1, tamedTimer, angeredTimer;

    public override void Start() => base.Start();

    public override void OnCollideWithPlayer(Collider other) { }
}

public class CentipedeAI : EnemyAI
{
    public PlayerControllerB clingingToPlayer;
    public float damagePlayerInterval;
    public bool inDroppingOffPlayerAnim, singlePlayerSecondChanceGiven;

    public override void Start() => base.Start();

    public override void Update()
    {
        if (clingingToPlayer) DamagePlayerOnIntervals();
    }

    private void DamagePlayerOnIntervals()
    {
        if (damagePlayerInterval > 0)
        {
            damagePlayerInterval -= Time.deltaTime;
            return;
        }
        damagePlayerInterval = 2;
        clingingToPlayer.DamagePlayer(10);
    }

    public void StopClingingServerRpc(bool playerDead) => StopClingingClientRpc(playerDead);

    public void StopClingingClientRpc(bool playerDead) => clingingToPlayer = null;
}

public class CrawlerAI : EnemyAI
{
    public float timeSinceHittingPlayer = 1;

    public override void Start() => base.Start();

    public override void OnCollideWithPlayer(Collider other) { }

    public override void HitEnemy(int force = 1, PlayerControllerB playerWhoHit = null, bool playHitSFX = false, int hitID = -1) { }
}

public class HoarderBugAI : EnemyAI
{
    public bool inChase;
    public float timeSinceHittingPlayer = 1;

    public override void OnCollideWithPlayer(Collider other) { }
}

public class DressGirlAI : EnemyAI
{
    public PlayerControllerB hauntingPlayer;

    public override void Start() => base.Start();

    /// <summary>
    /// Update, BeginChasing and StopChasing are empty here, while the game's run this enemy's
    /// haunting and chase.
    /// </summary>
    public override void Update() { }

    public void BeginChasing() { }

    public void StopChasing() { }
}
