using System.Collections.Generic;
using System.Linq;
using Diversity.Monsters;
using Unity.Netcode;
using UnityEngine;

namespace Diversity.Misc;

/// <summary>
/// On the RoundManager object (DiversityAIManagerRMPatch): holds the level's lights and steam valves
/// for the enemies' sight, and spawns the registered enemies inside while a level is up.
/// </summary>
public class DiversityAIManager : MonoBehaviour
{
    public static DiversityAIManager Instance;

    /// <summary>
    /// Seconds between two spawn rolls; the first comes when the level is ready.
    /// </summary>
    private const float SpawnInterval = 60f;

    private static readonly List<GameObject> enemies = new List<GameObject>();

    public List<Light> lights = new List<Light>();
    public List<SteamValveHazard> valves = new List<SteamValveHazard>();

    private readonly List<DiversityAI> spawnedEnemies = new List<DiversityAI>();
    private int nextEnemyId;
    private float spawnTimer = -1f;

    public static void RegisterEnemy(GameObject enemy)
    {
        enemies.Add(enemy);
    }

    /// <summary>
    /// The level is generated: its lights are gathered and spawning starts.
    /// </summary>
    public void OnLevelReady()
    {
        lights = FindObjectsOfType<Light>().ToList();
        spawnTimer = 0f;
    }

    private void Update()
    {
        if (spawnTimer < 0f || !NetworkManager.Singleton.IsServer) return;
        spawnTimer -= Time.deltaTime;
        if (spawnTimer > 0f) return;
        spawnTimer = SpawnInterval;
        foreach (var enemy in enemies) TrySpawn(enemy);
    }

    /// <summary>
    /// The Watcher spawns with its weight against the level's inside enemy rarities, scaled by each
    /// factor its DiversityEnemy names, while fewer than its maximum are alive.
    /// </summary>
    private void TrySpawn(GameObject prefab)
    {
        var ai = prefab.GetComponent<DiversityAI>();
        if (!ai || ai.diversityEnemy != Diversity.watcher || !Configuration.watcher.Value) return;

        var enemy = ai.diversityEnemy;
        spawnedEnemies.RemoveAll(x => !x || x.isDead);
        if (spawnedEnemies.Count(x => x.diversityEnemy == enemy) >= enemy.enemyMaxAmount) return;

        var level = RoundManager.Instance.currentLevel;
        float weight = Configuration.watcherWeight.Value;
        // Each factor runs from 0.5 to 1.5.
        if (enemy.spawnAffectedByHazardLevel) weight *= 0.5f + "DCBAS".IndexOf(level.riskLevel[0]) / 4f;
        if (enemy.spawnAffectedByCurrentTime) weight *= 0.5f + TimeOfDay.Instance.normalizedTimeOfDay;
        if (enemy.spawnAffectedAverageInsanity)
            weight *= 0.5f + StartOfRound.Instance.allPlayerScripts.Where(p => p.isPlayerControlled)
                .Average(p => p.insanityLevel / p.maxInsanityLevel);
        if (Random.value * (Configuration.watcherWeight.Value + level.Enemies.Sum(x => x.rarity)) >= weight) return;

        var nodes = GameObject.FindGameObjectsWithTag("AINode");
        var position = nodes.Length > 0 ? nodes[Random.Range(0, nodes.Length)].transform.position : transform.position;
        var spawned = Instantiate(prefab, position, Quaternion.identity).GetComponent<DiversityAI>();
        spawned.enemyId = nextEnemyId++;
        spawnedEnemies.Add(spawned);
        spawned.OnSpawn();
    }
}
