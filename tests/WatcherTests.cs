/*
 * Drives the Watcher through spawning, lurking in vents, grabbing, slamming and leaving, and
 * through its sight, alert, chase and death. StartWithWatchers starts the game, gets the prefab
 * from Game.WatcherPrefab and only then raises the spawn cap that Game.Start sets to 0.
 * SpawnWatcher pushes risk, time and insanity to their highest so that a single frame spawns
 * exactly one watcher. Vent adds vents to the round's list for the watcher to choose from, and
 * Logged counts lines in the captured console log.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Diversity;
using Diversity.Misc;
using Diversity.Monsters;
using GameNetcodeStuff;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using Object = UnityEngine.Object;

public class WatcherTests
{
    private static PlayerControllerB StartWithWatchers(int maxAmount, Action configure = null)
    {
        var player = Game.Start(configure);
        Game.WatcherPrefab();
        // Game.Start zeroes the cap before configure runs, so it is raised here, after the prefab
        // exists and is registered.
        Diversity.Diversity.watcher.enemyMaxAmount = maxAmount;
        return player;
    }

    /// <summary>Hazard level, time and insanity at their highest make the first roll spawn one.</summary>
    private static WatcherAI SpawnWatcher(PlayerControllerB player)
    {
        RoundManager.Instance.currentLevel.riskLevel = "S";
        TimeOfDay.Instance.normalizedTimeOfDay = 1f;
        player.insanityLevel = player.maxInsanityLevel;
        EngineLoop.Frame();
        // Fails if that frame spawned no watcher or more than one.
        return Assert.Single(Object.FindObjectsOfType<WatcherAI>());
    }

    /// <summary>
    /// Escaping makes the text match literally, so each exact occurrence in the log counts once.
    /// </summary>
    private static int Logged(string line) => Regex.Matches(Game.Log.ToString(), Regex.Escape(line)).Count;

    private static EnemyVent Vent(Vector3 position, bool vanilla)
    {
        // A vanilla vent is named VentEntrance and has a VentCoverRim. The other kind is named
        // BlockedVent and has no rim. Both get a VentCover under a Hinge and a ventTunnel.
        var vent = new GameObject(vanilla ? "VentEntrance" : "BlockedVent").AddComponent<EnemyVent>();
        vent.transform.position = position;
        vent.gameObject.AddComponent<NetworkObject>();
        // A spawn time of 30 s is the value the watcher must put back when it leaves a vent.
        vent.spawnTime = 30f;
        Host.Child(Host.Child(vent.gameObject, "Hinge"), "VentCover");
        Host.Child(vent.gameObject, "ventTunnel");
        if (vanilla) Host.Child(vent.gameObject, "VentCoverRim");
        // Appended to the round's vent list, which the tests read the watcher's vent choice from.
        RoundManager.Instance.allEnemyVents = RoundManager.Instance.allEnemyVents.Append(vent).ToArray();
        return vent;
    }

    [Fact]
    public void SpawnsWatchersInsideWithinItsRules()
    {
        StartWithWatchers(2);
        // This is the only AI node, so every spawn is expected at (0, 0, 40).
        var node = new GameObject("node") { tag = "AINode" };
        node.transform.position = new Vector3(0, 0, 40);
        // 1200 s in 0.5 s steps. Two watchers spawn under a cap of 2, with ids 0 and 1.
        EngineLoop.Run(1200f, 0.5f);
        var watchers = Object.FindObjectsOfType<WatcherAI>();
        Assert.Equal(new[] { 0, 1 }, watchers.Select(w => w.enemyId).OrderBy(i => i));
        Assert.All(watchers, w => Assert.Equal(node.transform.position, w.transform.position));
        Assert.Equal(2, Logged("Watcher spawned!"));

        // A dead one's place is free again.
        watchers[0].OnDeath();
        EngineLoop.Run(1200f, 0.5f);
        Assert.Equal(3, Logged("Watcher spawned!"));
        Assert.Contains(Object.FindObjectsOfType<WatcherAI>(), w => w.enemyId == 2);

        // No watcher spawns with the watcher setting off, nor with its weight at 0.
        StartWithWatchers(2, () => Configuration.watcher.Value = false);
        EngineLoop.Run(1200f, 0.5f);
        Assert.Empty(Object.FindObjectsOfType<WatcherAI>());
        StartWithWatchers(2, () => Configuration.watcherWeight.Value = 0);
        EngineLoop.Run(1200f, 0.5f);
        Assert.Empty(Object.FindObjectsOfType<WatcherAI>());

        // Player slots with no player in them don't lower the average insanity: at the highest
        // factors each roll spawns one against an inside rarity of 70.
        var player = StartWithWatchers(6);
        // Three extra players that are not player-controlled, placed away from the node.
        for (var i = 0; i < 3; i++) Host.SpawnPlayer(new Vector3(0, 0, 80)).isPlayerControlled = false;
        RoundManager.Instance.currentLevel.Enemies.Add(new SpawnableEnemyWithRarity { rarity = 70 });
        new GameObject("node") { tag = "AINode" }.transform.position = new Vector3(0, 0, 40);
        SpawnWatcher(player);
        // After 300 s at the cap of 6, all six have spawned.
        EngineLoop.Run(300f, 0.5f);
        Assert.Equal(6, Object.FindObjectsOfType<WatcherAI>().Length);
    }

    [Fact]
    public void LurksInAVentAngersGrabsSlamsAndLeaves()
    {
        // A slam multiplier of 2 goes in through configure, before the session starts.
        var player = StartWithWatchers(1, () => Configuration.watcherSlamMultiplier.Value = 2f);
        var blocked = Vent(new Vector3(0, 0, 20), false);
        var watcher = SpawnWatcher(player);
        // With only a blocked vent on offer, 5 s pass with that vent unoccupied and the watcher's
        // vent cover mesh and detector still off.
        EngineLoop.Run(5f);
        Assert.False(blocked.occupied);
        Assert.False(watcher.meshRenderers[0].enabled || watcher.colliders[0].enabled);

        // The list is replaced. The vanilla vent at −60 is already occupied, so the free one at 10
        // is the one the watcher must take.
        RoundManager.Instance.allEnemyVents = new EnemyVent[0];
        Vent(new Vector3(-60, 0, 0), true).occupied = true;
        var vent = Vent(new Vector3(10, 0, 0), true);
        // After 1.1 s the vent is occupied, hidden and has its spawn time pushed to
        // float.MaxValue. The watcher is shown, with every collider on, at the vent's position.
        EngineLoop.Run(1.1f);
        Assert.True(vent.occupied);
        Assert.False(vent.gameObject.activeSelf);
        Assert.Equal(float.MaxValue, vent.spawnTime);
        Assert.True(watcher.meshRenderers[0].enabled && watcher.skinnedMeshRenderers[0].enabled && watcher.colliders.All(c => c.enabled));
        Assert.Equal(vent.transform.position, watcher.transform.position);

        // A player at its detector: the scream, then the hand opens to grab.
        EngineLoop.Trigger(watcher.colliders[0], player.GetComponent<Collider>());
        // 1.4 s after the player touches the detector, the scream has played and the animator got
        // Open, then Grab.
        EngineLoop.Run(1.4f);
        Assert.Single(Game.Sounds("scream"));
        Assert.Equal(new[] { "Open", "Grab" }, watcher.enemyAnimator.triggers);
        // Touching the hand collider kills the player and pins the body to the grab point.
        EngineLoop.Trigger(watcher.colliders[1], player.GetComponent<Collider>());
        EngineLoop.Frame();
        Assert.True(player.isPlayerDead);
        Assert.Same(watcher.grabPoint, player.deadBody.attachedTo);
        Assert.Equal(watcher.grabPoint.position, player.deadBody.transform.position);
        watcher.SetSpeed();
        // SetSpeed leaves the animator speed at 1.7 or 2.4, rounded to two places.
        Assert.Contains(Math.Round(watcher.enemyAnimator.speed, 2), new[] { 1.7, 2.4 });

        // Slams hurt the local player by the distance to the hand and shake the camera.
        var local = Host.SpawnPlayer(watcher.hand.position + new Vector3(1, 0, 0));
        // Slam damage is measured on this player, made the local one, 1 unit from the hand.
        StartOfRound.Instance.localPlayerController = local;
        HUDManager.Instance.shakes.Clear();
        watcher.Slam();
        // At 1 unit the slam costs 6 health. Moved to 3 units, the next slam costs 2, and each
        // slam adds one big screen shake.
        Assert.Equal(94, local.health);
        local.transform.position = watcher.hand.position + new Vector3(3, 0, 0);
        watcher.Slam();
        Assert.Equal(92, local.health);
        Assert.Equal(new[] { ScreenShakeType.Big, ScreenShakeType.Big }, HUDManager.Instance.shakes);

        // The end: the body goes, a scream through every vent, and the vent is left as it was.
        watcher.FinishAnimation();
        // Polls for up to 6 s until the vent is back as it was: free, active and with a spawn time
        // of 30 again, with the watcher's cover mesh off.
        Assert.True(Game.Ever(6f, () => !vent.occupied && vent.gameObject.activeSelf && vent.spawnTime == 30f && !watcher.meshRenderers[0].enabled));
        Assert.False(player.deadBody.gameObject.activeSelf);
        // The screech plays at both vents, including the one at −60 it never used.
        Assert.Equal(new[] { -60f, 10f }, Game.Sounds("screech").Select(s => s.transform.position.x).OrderBy(x => x));

        // Back in the vent, a hit on it scares it off.
        EngineLoop.Run(1.1f);
        Assert.True(vent.occupied);
        // A fixed seed makes the random part of the hit's outcome repeatable.
        UnityEngine.Random.InitState(1);
        ((IHittable)watcher.colliders[2].GetComponent<AICollisionDetection>()).Hit(1, Vector3.zero, local);
        Assert.False(vent.occupied);
        Assert.Single(Game.Sounds("scream hit"));

        // After a minute with nothing to do it leaves.
        EngineLoop.Run(1.1f);
        // Not gone within 57 s, but gone within 3 s more: it leaves after about a minute in the
        // vent.
        Assert.False(Game.Ever(57f, () => !vent.occupied, 0.1f));
        Assert.True(Game.Ever(3f, () => !vent.occupied, 0.1f));
    }

    [Fact]
    public void SeesByLightDistanceAndViewThenAlertsChasesAndDies()
    {
        var player = StartWithWatchers(1);
        var watcher = SpawnWatcher(player);
        var light = new GameObject("Light").AddComponent<Light>();
        light.transform.position = new Vector3(0, 0, 15.5f);
        player.transform.position = new Vector3(0, 0, 15);
        // Run with the light already in the scene.
        RoundManager.Instance.FinishGeneratingLevel();
        // IsPlayerVisible is random. 2000 calls give the fraction that return true, and the ranges
        // below allow ±0.05.
        float Seen() => Enumerable.Range(0, 2000).Count(_ => watcher.IsPlayerVisible(player)) / 2000f;

        // With the player 15 units out and the light half a unit behind, the player is seen about
        // half the time. At 3 units it is about 0.9. With the light disabled, or with player and
        // light moved to (15, 0, 0), it is 0.
        Assert.InRange(Seen(), 0.45f, 0.55f);
        player.transform.position = new Vector3(0, 0, 3);
        light.transform.position = new Vector3(0, 0, 3.5f);
        Assert.InRange(Seen(), 0.85f, 0.95f);
        light.enabled = false;
        Assert.Equal(0f, Seen());
        light.enabled = true;
        player.transform.position = light.transform.position = new Vector3(15, 0, 0);
        Assert.Equal(0f, Seen());
        player.transform.position = new Vector3(0, 0, 15);
        light.transform.position = new Vector3(0, 0, 15.5f);

        // Steam from a burst valve in between, or fog outside, hides the player more.
        var valve = new GameObject("Valve").AddComponent<SteamValveHazard>();
        valve.transform.position = new Vector3(1, 0, 7);
        valve.valveHasBurst = true;
        EngineLoop.Frame();
        // A burst valve at (1, 0, 7) drops about 0.5 to about 0.18. Once repaired it is back to
        // about 0.5. Fog for an outside watcher gives the same drop.
        Assert.InRange(Seen(), 0.13f, 0.23f);
        valve.valveHasBeenRepaired = true;
        Assert.InRange(Seen(), 0.45f, 0.55f);
        watcher.isCurrentlyOutside = true;
        TimeOfDay.Instance.currentLevelWeather = LevelWeatherType.Foggy;
        Assert.InRange(Seen(), 0.13f, 0.23f);
        watcher.isCurrentlyOutside = false;

        // Seen long enough, it is alerted, then chases the player.
        watcher.usesNavMesh = true;
        // The agent starts stopped, so the chase must start it.
        watcher.agent = watcher.gameObject.AddComponent<NavMeshAgent>();
        watcher.agent.isStopped = true;
        // Not alerted within 0.9 s but within 5 s, in line with the prefab's 1 s timeToBeAlerted.
        Assert.False(Game.Ever(0.9f, () => watcher.isAlerted));
        Assert.True(Game.Ever(5f, () => watcher.isAlerted));
        Assert.True(Game.Ever(5f, () => watcher.chasingPlayer));
        Assert.Same(player, watcher.targetPlayer);
        Assert.False(watcher.agent.isStopped);
        // Without a NavMesh it chases the player it saw too, past the 8 s recheck.
        watcher.usesNavMesh = watcher.chasingPlayer = false;
        watcher.targetPlayer = null;
        // With no NavMesh and no target, it chases again within 20 s, then keeps chasing through 9
        // s, which is past the 8 s recheck.
        Assert.True(Game.Ever(20f, () => watcher.chasingPlayer));
        Assert.False(Game.Ever(9f, () => !watcher.chasingPlayer));

        // Hits take its health to 0 and it dies once; an invincible one keeps its health.
        var hand = (IHittable)watcher.colliders[1].GetComponent<AICollisionDetection>();
        // Four hits of 1 on the hand take health to 0 and log the death line exactly once.
        for (var i = 0; i < 4; i++) hand.Hit(1, Vector3.zero, player);
        Assert.Equal(0, watcher.health);
        Assert.True(watcher.isDead);
        Assert.Equal(1, Logged("Watcher is dead!"));
        // A fresh copy of the prefab marked invincible: four hits leave its health at 3 and it
        // stays alive.
        var invincible = Object.Instantiate(Game.WatcherPrefab(), Vector3.zero, Quaternion.identity).GetComponent<WatcherAI>();
        invincible.invincible = true;
        hand = (IHittable)invincible.colliders[1].GetComponent<AICollisionDetection>();
        for (var i = 0; i < 4; i++) hand.Hit(1, Vector3.zero, player);
        Assert.Equal(3, invincible.health);
        Assert.False(invincible.isDead);
    }
}
