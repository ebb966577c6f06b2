/*
 * Implements a networked base enemy. Start gathers navigation nodes and launches a coroutine that
 * periodically stores the nearest visible player in closestPlayer, and Update turns a
 * closestPlayer that stays set into an alert and then a chase. Whether a player is seen is a
 * random roll weighed by a view cone, an obstacle raycast, nearby lights, time of day, fog, burst
 * steam valves and distance. Movement goes through the SetTarget overloads, which fill one of
 * three target fields for MoveToTarget to resolve. Subclasses extend it by overriding the virtual
 * callbacks, and paired ServerRpc/ClientRpc methods copy collider, mesh and transform changes to
 * every client.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Diversity.Misc;
using Diversity.ScriptableObjects;
using GameNetcodeStuff;
using Unity.Netcode;
using Unity.Netcode.Components;
using Unity.Netcode.Samples;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Audio;

namespace Diversity.Monsters;

public class DiversityAI : NetworkBehaviour
{
    /// <summary>
    /// Display name used in every debug log line; the scan node header is filled from the
    /// GameObject name instead.
    /// </summary>
    [Header("Enemy Properties")]
    public string enemyName;
    public string description;
    /// <summary>
    /// Only takes effect when autoSetupScanNode is on, in which case description is copied into the
    /// scan node's subtext.
    /// </summary>
    public bool descOnScanNode = false;
    
    
    [HideInInspector] public int enemyId = 0;
    public DiversityEnemy diversityEnemy;
    
    /// <summary>
    /// Must be assigned when autoSetupScanNode is true, because Start writes to it without a null
    /// check.
    /// </summary>
    [Space(3f)] 
    public ScanNodeProperties scannableNode;
    public bool autoSetupScanNode = true;
    
    [Space(3f)] 
    public Animator enemyAnimator;
    
    /// <summary>
    /// Renderers toggled together by ChangeMeshesState; both arrays must be non-null for it to run.
    /// </summary>
    public MeshRenderer[] meshRenderers;
    public SkinnedMeshRenderer[] skinnedMeshRenderers;
    /// <summary>
    /// Filled in Awake from every child AICollisionDetection, each of which is given a back
    /// reference to this component.
    /// </summary>
    private AICollisionDetection[] collisionScripts;
    
    /// <summary>
    /// Colliders toggled by ChangeCollidersState; the array must be assigned, since the loop does
    /// not check for null.
    /// </summary>
    public Collider[] colliders;
    
    /// <summary>
    /// Selects which tagged node set Start loads into nodes: outside nodes, inside nodes or both,
    /// with inside nodes as the fallback.
    /// </summary>
    [Space(3f)] 
    public AreaType area;
    
    /// <summary>
    /// Origin of every sight check: overlap sphere, obstacle raycast, line-of-sight linecasts and
    /// distance falloff all measure from here.
    /// </summary>
    [Header("Enemy View")] 
    public Transform viewPoint;
    
    /// <summary>
    /// Read only in Start; turning it off later does not stop a coroutine that has already started.
    /// </summary>
    public bool canSee = true;
    /// <summary>
    /// Gates each pass of the FindClosestPlayer coroutine; when false the coroutine keeps waiting
    /// but leaves closestPlayer unchanged.
    /// </summary>
    [HideInInspector] public bool lookForPlayers = true;
    /// <summary>
    /// While chasing, Update sets isFocused, which adds 0.5 to the visibility used by
    /// IsPlayerVisible.
    /// </summary>
    public bool automaticFocusBehaviour = true;
    [HideInInspector] public bool isFocused = false;
    /// <summary>
    /// Full cone width in degrees; a target counts only when its angle from transform.forward is
    /// under half of this.
    /// </summary>
    [Range(0, 360)] public float viewAngle = 70;
    /// <summary>
    /// Radius of the overlap sphere, cut-off for the range pre-check and the distance at which
    /// visibility falls to zero.
    /// </summary>
    public float viewDistance = 30;
    public bool globalAngle = false;
    
    public LayerMask targetMask;
    public LayerMask obstacleMask;
    
    /// <summary>
    /// Seconds between closest-player searches while not chasing; Start clamps it to 0.1..1 even if
    /// it was set from code.
    /// </summary>
    [Range(0.1f, 1f)] public float viewUpdateInterval = 0.1f;
    /// <summary>
    /// Seconds that closestPlayer must stay set before the enemy becomes alerted.
    /// </summary>
    public float timeToBeAlerted;
    [HideInInspector] public float alertTime;
    /// <summary>
    /// Seconds spent alerted before the chase begins; alertTime counts toward it.
    /// </summary>
    public float alertTimeBeforeChasing;
    [HideInInspector] public float currentAlertTime;
    [HideInInspector] public float currentTimeToBeAlerted;

    /// <summary>
    /// When true, the fog and steam valve checks are skipped and fogVisibility stays 0.
    /// </summary>
    public bool fogBypass = false;
    
    /// <summary>
    /// Night vision bypasses the light and time-of-day calculation only when nightVisionIntensity
    /// is 1.
    /// </summary>
    public bool nightVision = false;
    [Range(0f, 1f)] public float nightVisionIntensity = 1f;
    
    /// <summary>
    /// Only touched when usesNavMesh is true, so enemies without navigation may leave it
    /// unassigned.
    /// </summary>
    [Header("AI")] 
    public NavMeshAgent agent;
    public bool usesNavMesh;
    [HideInInspector] public NavMeshPath path;
    /// <summary>
    /// Tagged AI nodes loaded in Start according to area; FindRandomPosition picks from these.
    /// </summary>
    [HideInInspector] public GameObject[] nodes;

    /// <summary>
    /// Turns on the alert-then-chase sequence in Update and the periodic visibility check that can
    /// end a chase.
    /// </summary>
    [Space(3f)] 
    public bool automaticAlert = true;
    [HideInInspector] public bool isAlerted = false;
    
    /// <summary>
    /// An invincible enemy takes no health loss from OnHit, and OnDeath does not mark it dead.
    /// </summary>
    [Space(3f)]
    public bool invincible = false;
    public int health = 3;
    [HideInInspector] public bool isDead = false;
    
    [HideInInspector] public bool isCurrentlyOutside;
    /// <summary>
    /// Seconds between DoAiInterval calls counted in Update; the attribute limits it to 0.1..120.
    /// </summary>
    [Range(0.1f, 120f)] public float AiInterval = 1f;
    [HideInInspector] public float currentAiInterval = 0f;
    private float timeSinceSpawned = 0f;
    
    [HideInInspector] public Vector3 currentTarget;
    [HideInInspector] public Vector3 targetPosition = Vector3.zero;
    [HideInInspector] public PlayerControllerB targetPlayer;
    [HideInInspector] public PlayerControllerB closestPlayer = null;
    [HideInInspector] public Transform targetObject;
    [HideInInspector] public bool chasingPlayer = false;
    
    [HideInInspector] public float chaseTime = 0f;
    /// <summary>
    /// Counts chase time toward the next 8-second visibility recheck in Update.
    /// </summary>
    [HideInInspector] private float currentChaseInterval = 0f;

    public virtual void Awake()
    {
        // Each child collision script gets a reference to this component so its hits and player
        // contacts can reach OnHit and OnPlayerCollide.
        collisionScripts = GetComponentsInChildren<AICollisionDetection>();
        foreach (var collisionScript in collisionScripts)
        {
            collisionScript.mainScript = this;
        }
        
        // Takes the first mixer group matching "SFX" in the diegetic mixer so this enemy's sounds
        // are mixed with the game's other effects.
        AudioMixerGroup sfx = SoundManager.Instance.diageticMixer.FindMatchingGroups("SFX")[0];

        // Makes every child audio source fully 3D with no doppler pitch shift, a 70-degree spread
        // and full reverb-zone mix.
        foreach (AudioSource audioSource in GetComponentsInChildren<AudioSource>())
        {
            audioSource.spatialBlend = 1f;
            audioSource.dopplerLevel = 0f;
            audioSource.spread = 70f;
            audioSource.reverbZoneMix = 1f;
            audioSource.outputAudioMixerGroup = sfx;
        }
    }

    public virtual void Start()
    {
        if (autoSetupScanNode)
        {
            // The header uses the GameObject name, not enemyName.
            scannableNode.headerText = name;
            if (descOnScanNode) scannableNode.subText = description;
            scannableNode.nodeType = 1;
            scannableNode.maxRange = 8;
            scannableNode.minRange = 1;
        }

        switch (area)
        {
            case AreaType.Outside:
                nodes = GameObject.FindGameObjectsWithTag("OutsideAINode");
                break;
            case AreaType.Inside:
                nodes = GameObject.FindGameObjectsWithTag("AINode");
                break;
            case AreaType.All:
                // Union drops any GameObject found under both tags, so the combined array has no
                // duplicates.
                nodes = GameObject.FindGameObjectsWithTag("OutsideAINode")
                    .Union(GameObject.FindGameObjectsWithTag("AINode")).ToArray();
                break;
            default:
                nodes = GameObject.FindGameObjectsWithTag("AINode");
                break;
        }

        // The coroutine loops forever, so it runs until this behaviour is disabled or destroyed.
        if (canSee) StartCoroutine(FindClosestPlayer(Mathf.Clamp(viewUpdateInterval, 0.1f, 1f)));
    }

    public virtual void Update()
    {
        currentAiInterval += Time.deltaTime;
        timeSinceSpawned += Time.deltaTime;
        // The counter is reset to zero rather than reduced by AiInterval, so time past the
        // threshold in that frame is dropped.
        if (currentAiInterval >= AiInterval)
        {
            currentAiInterval = 0;
            DoAiInterval();
        }

        // Alerting takes two timed stages while a closest player stays detected: after
        // timeToBeAlerted seconds the enemy becomes alerted and walks toward where the player
        // stood, then after alertTimeBeforeChasing more seconds it starts chasing. The stage
        // timers are not reset when closestPlayer becomes null, so detection time from earlier
        // sightings still counts.
        if (closestPlayer != null && automaticAlert)
        {
            if (!isAlerted && !chasingPlayer)
            {
                currentTimeToBeAlerted += Time.deltaTime;
                if (currentTimeToBeAlerted >= timeToBeAlerted)
                {
                    currentTimeToBeAlerted = 0f;
                    isAlerted = true;


                    // Uses the position overload, so the enemy heads for a fixed snapshot of the
                    // player's position rather than following the player.
                    if (usesNavMesh)
                        SetTarget(closestPlayer.transform.position);
                }
            } else if (isAlerted && !chasingPlayer)
            {
                alertTime += Time.deltaTime;
                if (alertTime >= alertTimeBeforeChasing)
                {
                    alertTime = 0f;
                    isAlerted = false;
                    
                    // With navigation, SetTarget(player) reaches MoveToTarget, which sets
                    // chasingPlayer; without it the chase fields are set here directly.
                    if (usesNavMesh) 
                        SetTarget(closestPlayer);
                    else
                    {
                        targetPlayer = closestPlayer;
                        chasingPlayer = true;
                    }
                }
            }
        }

        if (chasingPlayer && automaticAlert)
        {
            if (automaticFocusBehaviour) isFocused = true;
            currentChaseInterval += Time.deltaTime;
            // Every 8 seconds of chasing, sight is rolled again; one failed roll ends the chase.
            // Because the roll is random, a fully visible player can still be lost if the
            // visibility value is below 1.
            if(currentChaseInterval >= 8f)
            {
                currentChaseInterval = 0f;
                if (!IsPlayerVisible(targetPlayer))
                {
                    chasingPlayer = false;
                    if (usesNavMesh) StopMovement();
                    
                }
               
            }
        }
    }

    /// <summary>
    /// Damage is applied only when the hit source has recieveDamage set. Health is floored at 0,
    /// and OnDeath runs once when it reaches 0 on a living enemy; for example, health 3 and damage
    /// 5 gives 0 and then OnDeath. An invincible enemy keeps its health.
    /// </summary>
    public virtual void OnHit(PlayerControllerB player, int damage, AICollisionDetection source)
    {
        Diversity.mls.LogDebug($"{enemyName} was hit by {player}! Source: {source.sourceName} | Recieve damage: {source.recieveDamage}");
        if (source.recieveDamage)
        {
            if (!invincible && health > 0 && !isDead) health = Mathf.Max(0, health - damage);
            
            if (health == 0 && !isDead) OnDeath();
        }
    }

    public virtual void OnSpawn()
    {
        Diversity.mls.LogDebug(enemyName + " spawned!");
    }
    
    
    public virtual void OnPlayerCollide(PlayerControllerB player, AICollisionDetection source)
    {
        Diversity.mls.LogDebug(enemyName + " collided with " + player.playerUsername + "! Source: " + source.sourceName);
    }

    public virtual void OnDeath()
    {
        // isDead blocks further damage and repeat death calls in OnHit; invincible enemies log but
        // stay alive.
        if (!invincible) isDead = true;
        Diversity.mls.LogDebug(enemyName + " is dead!");
    }

    /// <summary>
    /// Called from Update every AiInterval seconds; the base implementation only logs, so
    /// subclasses put their periodic behaviour here.
    /// </summary>
    public virtual void DoAiInterval()
    {
        Diversity.mls.LogDebug(enemyName + " is doing AI interval!");
    }

    /// <summary>
    /// Enable or disable the enemy's colliders. This can be used when the enemy is despawned.
    /// </summary>
    /// <param name="state"></param>
    [ServerRpc]
    public void ChangeCollidersStateServerRpc(bool state)
    {
        // Netcode runs the ServerRpc on the server, which then broadcasts the ClientRpc so every
        // client, host included, applies the same collider state.
        ChangeCollidersStateClientRpc(state);
    }
    
    
    [ClientRpc]
    public void ChangeCollidersStateClientRpc(bool state)
    {
        ChangeCollidersState(state);
    }
    
    /// <summary>
    /// Local only; the RPC pair above is needed for the change to reach other clients.
    /// </summary>
    public void ChangeCollidersState(bool state)
    {
        foreach (var col in colliders)
        {
            col.enabled = state;
        }
        Diversity.mls.LogDebug($"Setting '{enemyName}' colliders to: {state}.");
    }

    [ServerRpc]
    public void SyncTransformServerRpc(Vector3 position, Quaternion rotation)
    {
        // If either network transform component is present, the transform is already being
        // replicated, so the manual broadcast is skipped.
        if (GetComponent<ClientNetworkTransform>() || GetComponent<NetworkTransform>()) return;
        
        SyncTransformClientRpc(position, rotation);
    }


    [ClientRpc]
    public void SyncTransformClientRpc(Vector3 position, Quaternion rotation)
    {
        SyncTransform(position, rotation);
    }

    /// <summary>
    /// Writes the values directly on each client, with no interpolation.
    /// </summary>
    public void SyncTransform(Vector3 position, Quaternion rotation)
    {
        transform.position = position;
        transform.rotation = rotation;
    }
    
    /// <summary>
    /// Enable or disable the enemy's agent. This can be used when the enemy is despawned.
    /// </summary>
    /// <param name="state"></param>
    public void ChangeAgentState(bool state)
    {
        if (usesNavMesh) agent.enabled = state;
        Diversity.mls.LogDebug($"Setting '{enemyName}' agent to: {state}.");
        
    }

    /// <summary>
    /// Enable or disable the enemy's meshes. This can be used when the enemy is despawned.
    /// </summary>
    /// <param name="state"></param>
    [ServerRpc]
    public void ChangeMeshesStateServerRpc(bool state)
    {
        // Relayed through the server to all clients, like the collider toggle.
        ChangeMeshesStateClientRpc(state);
    }
    
    [ClientRpc]
    public void ChangeMeshesStateClientRpc(bool state)
    {
        ChangeMeshesState(state);
    }
    
    public void ChangeMeshesState(bool state)
    {
        foreach (var mesh in meshRenderers)
        {
            mesh.enabled = state;
        }
        foreach (var mesh in skinnedMeshRenderers)
        {
            mesh.enabled = state;
        }
        Diversity.mls.LogDebug($"Setting '{enemyName}' meshes to: {state}.");
    }

    /// <summary>
    /// Set the player that the enemy should chase.
    /// </summary>
    /// <param name="player"></param>
    /// <param name="moveToTarget"></param>
    public void SetTarget(PlayerControllerB player, bool moveToTarget = true)
    {
        targetPlayer = player;
        targetObject = null; 
        if (moveToTarget)
        {
            MoveToTarget();
        }
    }

    /// <summary>
    /// Set the target to an object that the enemy should move towards.
    /// </summary>
    /// <param name="objectTransform"></param>
    /// <param name="moveToTarget"></param>
    public void SetTarget(Transform objectTransform, bool moveToTarget = true)
    {
        targetPlayer = null;
        targetObject = objectTransform;
        if (moveToTarget)
        {
            MoveToTarget();
        }
    }

    /// <summary>
    /// Set the target to a specific position. The enemy will move towards this position.
    /// </summary>
    /// <param name="position"></param>
    /// <param name="moveToTarget"></param>
    public void SetTarget(Vector3 position, bool moveToTarget = true)
    {
        targetPlayer = null;
        targetObject = null; 
        targetPosition = position;
        
        if (moveToTarget)
        {
            MoveToTarget();
        }
    }

    /// <summary>
    /// Moves the enemy towards the currently set target.
    /// </summary>
    public void MoveToTarget()
    {
        if (!usesNavMesh) return;
        if (targetPlayer != null)
        {
            currentTarget = targetPlayer.transform.position;
            chasingPlayer = true;
        }
        else if (targetObject != null)
        {
            currentTarget = targetObject.position;
            chasingPlayer = false;
        }
        else
        {
            currentTarget = targetPosition;
            chasingPlayer = false;
        }

        agent.isStopped = false;
        Diversity.mls.LogDebug($"{enemyName} started to move toward '{currentTarget}'.");
    }

    /// <summary>
    /// Stops the enemy's movement.
    /// </summary>
    public void StopMovement()
    {
        // Sets only the agent's isStopped flag; the target fields and chasingPlayer are left as
        // they were.
        if (!usesNavMesh) return;
        agent.isStopped = true;
        Diversity.mls.LogDebug($"{enemyName} stopped moving.");
    }

    /// <summary>
    /// Finds a random position within a specified range.
    /// </summary>
    /// <param name="range"></param>
    /// <returns></returns>
    public Vector3 FindRandomPosition(float range)
    {
        GameObject[] nodesInRange = nodes.Where(x => Vector3.Distance(transform.position, x.transform.position) <= range).ToArray();
        GameObject randomNode = nodesInRange[Random.Range(0, nodesInRange.Length)];
        return randomNode.transform.position;
    }

    /// <summary>
    /// Calculates the visibility of a player from the enemy's perspective.
    /// </summary>
    /// <param name="player"></param>
    /// <param name="isFocused"></param>
    /// <returns></returns>
    private float GetPlayerVisibility(PlayerControllerB player, bool isFocused = false)
    {
        float dist = Vector3.Distance(viewPoint.position, player.transform.position);
        float lightVisibility = 0f;
        float fogVisibility = 0f;
        
        // Full night vision (enabled with intensity 1) skips the lighting work and takes the else
        // branch.
        if (nightVisionIntensity < 1 || !nightVision)
        {
            float totalLightIntensity1 = 0;
            float totalLightIntensity2 = 0;
            float totalLightIntensity3 = 0;

            // Line of sight from the viewpoint to the player's root, body and head; a light
            // contributes to a sample point only if the enemy can also see that point.
            bool visibleClear =
                !Physics.Linecast(viewPoint.position, player.transform.position,
                    StartOfRound.Instance.collidersAndRoomMaskAndDefault);
            bool visibleClear2 =
                !Physics.Linecast(viewPoint.position, player.thisPlayerBody.position,
                    StartOfRound.Instance.collidersAndRoomMaskAndDefault);
            bool visibleClear3 =
                !Physics.Linecast(viewPoint.position, player.playerGlobalHead.position,
                    StartOfRound.Instance.collidersAndRoomMaskAndDefault);
            
            // Each enabled light within range with a clear line to a sample point adds 1/d² to
            // that point; intensity cancels out. For example, one light 2 units away lighting all
            // three points adds 0.25 to each, averaging 0.25, while lights within 1 unit push the
            // average past 1 and it is clamped.
            foreach (var light in DiversityAIManager.Instance.lights)
            {
                if (light.enabled) // Check if the light is enabled
                {
                    var distToPlayer = Vector3.Distance(player.transform.position, light.transform.position);
                    
                   
                    
                    if (!Physics.Linecast(light.transform.position, player.transform.position,
                            StartOfRound.Instance.collidersAndRoomMaskAndDefault) && visibleClear)
                    {
                        if (distToPlayer <= light.range)
                        {
                            totalLightIntensity1 += (light.intensity / (distToPlayer * distToPlayer)) / light.intensity;
                        }
                    }

                    if (!Physics.Linecast(light.transform.position, player.thisPlayerBody.position,
                            StartOfRound.Instance.collidersAndRoomMaskAndDefault) && visibleClear2)
                    {
                        if (distToPlayer <= light.range)
                        {
                            totalLightIntensity2 += (light.intensity / (distToPlayer * distToPlayer)) / light.intensity;
                        }
                    }
                    if (!Physics.Linecast(light.transform.position, player.playerGlobalHead.position,
                            StartOfRound.Instance.collidersAndRoomMaskAndDefault) && visibleClear3)
                    {
                        if (distToPlayer <= light.range)
                        {
                            totalLightIntensity3 += (light.intensity / (distToPlayer * distToPlayer)) / light.intensity;
                        }
                    }
                }
            }

            lightVisibility = Mathf.Clamp01((totalLightIntensity1 + totalLightIntensity2 + totalLightIntensity3)/ 3);

            if (isCurrentlyOutside)
            {
                // Time of day is clamped to 0.6..1 and mapped onto 0..1; at 0.6 or earlier 1 is
                // added, so outdoor light is full, and at 1 nothing is added.
                float brightness = ExtensionMethods.Remap(Mathf.Clamp(TimeOfDay.Instance.normalizedTimeOfDay, 0.6f, 1f),
                    0.6f, 1f, 0f, 1f);
                lightVisibility = Mathf.Clamp01(lightVisibility + (1 - brightness));
            }
        }
        else
        {
            // Here lightVisibility is still 0 and nightVisionIntensity is 1, so the result is full
            // light.
            lightVisibility = Mathf.Lerp(lightVisibility, 1, nightVisionIntensity);
        }

        // Foggy weather outside sets fog to 0.8, which scales light by 1 − 0.64 = 0.36. Otherwise
        // burst, unrepaired valves within 30 units of the viewpoint are tested, and fogBypass
        // forces fog to 0.
        if (!fogBypass) if (TimeOfDay.Instance.currentLevelWeather == LevelWeatherType.Foggy && isCurrentlyOutside)
        {
            fogVisibility = 0.8f;
        }
        else
        {
            // For each valve, the distance from its position to the nearest point on the sight
            // line's extension is compared with the valve's current fog size. Because Project
            // works on the infinite line, a valve behind the enemy or past the player can still
            // count.
            SteamValveHazard[] steamValveHazards = DiversityAIManager.Instance.valves.Where(x => x.valveHasBurst && !x.valveHasBeenRepaired && Vector3.Distance(x.transform.position, viewPoint.position) < 30).ToArray();
            foreach (var valve in steamValveHazards)
            {
                Vector3 lineStart = viewPoint.position;
                Vector3 lineEnd = player.transform.position;
                Vector3 point = valve.transform.position;

                Vector3 lineDirection = lineEnd - lineStart;
                Vector3 pointDirection = point - lineStart;
                Vector3 projection = Vector3.Project(pointDirection, lineDirection);

                Vector3 closestPoint = lineStart + projection;
                float distanceToPoint = Vector3.Distance(valve.transform.position, closestPoint);

                if (distanceToPoint <= valve.currentFogSize)
                {
                    fogVisibility = 0.8f;
                }
            }
        }
        else
        {
            fogVisibility = 0;
        }



        // Lerp's t is clamped to 0..1, so visibility falls with distance to 0 at viewDistance. For
        // example, with light 1, no fog and dist 15 of 30, the result is 0.5. Focus adds 0.5 and
        // is clamped to 1.
        float visibility = isFocused ? Mathf.Clamp01(Mathf.Lerp(lightVisibility * (1 -fogVisibility * 0.8f), 0  , dist / viewDistance) + 0.5f) 
                            : Mathf.Lerp(lightVisibility * (1 -fogVisibility * 0.8f), 0  , dist / viewDistance);

        return visibility;
    }

    /// <summary>
    /// Checks if a specified player is visible to the enemy.
    /// </summary>
    /// <param name="player"></param>
    /// <returns></returns>
    public bool IsPlayerVisible(PlayerControllerB player)
    {
        // Finds player physics boxes within viewDistance on targetMask, then applies the view
        // cone, an obstacle raycast and a random roll against GetPlayerVisibility, passing
        // isFocused so a chasing enemy gets the +0.5 bonus.
        Collider[] targetCollidersInRadius = Physics.OverlapSphere(viewPoint.position, viewDistance, targetMask);

        for (int i = 0; i < targetCollidersInRadius.Length; i++)
        {
            Transform target = targetCollidersInRadius[i].transform;
            if (target.gameObject.name == "PlayerPhysicsBox" &&
                target.parent.TryGetComponent<PlayerControllerB>(out var playerInRange))
            {
                if (player == playerInRange)
                {
                    // The direction is measured from viewPoint, where the ray is cast. The view
                    // cone is checked against the body's forward axis.
                    Vector3 directionToTarget = (target.position - viewPoint.position).normalized;
                    if (Vector3.Angle(transform.forward, directionToTarget) < viewAngle / 2)
                    {
                        float distanceToTarget = Vector3.Distance(viewPoint.position, target.position);
                            if (!Physics.Raycast(viewPoint.position, directionToTarget, distanceToTarget, obstacleMask))
                            {
                                // The result is random, so repeated calls for the same player can
                                // disagree.
                                if (Random.value <= GetPlayerVisibility(player, isFocused))
                                {
                                    return true;
                                }
                            }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Finds and returns a list of players visible to the enemy.
    /// </summary>
    /// <returns></returns>
    public PlayerControllerB[] FindVisiblePlayers()
    {
        Collider[] targetCollidersInRadius = Physics.OverlapSphere(viewPoint.position, viewDistance, targetMask);
        List<PlayerControllerB> playersInRange = new List<PlayerControllerB>();
        for (int i = 0; i < targetCollidersInRadius.Length; i++)
        {
            Transform target = targetCollidersInRadius[i].transform;
            if (target.gameObject.name == "PlayerPhysicsBox" &&
                target.parent.TryGetComponent<PlayerControllerB>(out var player))
            {
                Vector3 directionToTarget = (target.position - viewPoint.position).normalized;
                if (Vector3.Angle(transform.forward, directionToTarget) < viewAngle / 2)
                {
                    float distanceToTarget = Vector3.Distance(viewPoint.position, target.position);
                        if (!Physics.Raycast(viewPoint.position, directionToTarget, distanceToTarget, obstacleMask))
                        {
                            if (Random.value <= GetPlayerVisibility(player))
                            {
                                playersInRange.Add(player);
                            }
                        }
                }
            }
        }

        return playersInRange.ToArray();
    }

    /// <summary>
    /// Continuously finds the closest player to the enemy.
    /// </summary>
    /// <param name="delay"></param>
    /// <returns></returns>
    private IEnumerator FindClosestPlayer(float delay)
    {
        // Each pass waits, then sets closestPlayer to the nearest player that passes the sight
        // roll, or null. While chasing, the wait becomes delay + 6 capped at 10, so 0.1 gives 6.1
        // seconds.
        while (true)
        {
            yield return new WaitForSeconds(chasingPlayer ? Mathf.Clamp(delay + 6, 0f, 10f) : delay);
            if (lookForPlayers)
            {
                float closestDistance = viewDistance;
                PlayerControllerB player = null;

                bool playerInRange = false;

                // A cheap distance pre-check over all players skips the physics and visibility
                // work when nobody is within viewDistance.
                foreach (var currentPlayer in StartOfRound.Instance.allPlayerScripts)
                {
                    float distanceToPlayer = Vector3.Distance(viewPoint.position, (currentPlayer.transform.position));
                    if (distanceToPlayer <= viewDistance)
                    {
                        playerInRange = true;
                        break;
                    }
                }

                if (playerInRange)
                {
                    foreach (var currentPlayer in FindVisiblePlayers())
                    {
                        float distanceToPlayer = Vector3.Distance(viewPoint.position, (currentPlayer.transform.position));
                        // Starts from viewDistance and uses a strict comparison, so a visible
                        // player exactly at that distance is not picked; if no roll succeeds,
                        // player stays null and closestPlayer is cleared.
                        if (distanceToPlayer < closestDistance)
                        {
                            closestDistance = distanceToPlayer;
                            player = currentPlayer;
                        }
                    }

                    closestPlayer = player;
                }
                else closestPlayer = null;
                player = null;
            }
        }
    }
}
