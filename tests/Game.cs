using System;
using System.IO;
using System.Linq;
using Diversity.Misc;
using Diversity.Monsters;
using GameNetcodeStuff;
using HarmonyLib;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.VFX;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as its host does, fresh for each test, and builds the level's objects.
/// </summary>
public static class Game
{
    public static StringWriter Log = new();
    private static GameObject watcherPrefab;

    /// <summary>
    /// As after a restart of the game: no scene, no patches, no RPC handlers, a new settings folder.
    /// Then the plug-ins load, configure changes settings, the session starts and the round comes
    /// up. Returns the local player.
    /// </summary>
    public static PlayerControllerB Start(Action configure = null, string configFolder = null)
    {
        EngineLoop.Reset();
        new Harmony("reset").UnpatchAll("Chaos.Diversity");
        NetworkManager.__rpc_func_table.Clear();
        UnityEngine.Random.InitState(7);
        Log = new StringWriter();
        Console.SetOut(Log);
        Host.LoadPlugins(configFolder ?? Path.Combine(Path.GetTempPath(), "diversity-tests", Guid.NewGuid().ToString()));
        Diversity.Diversity.watcher.enemyMaxAmount = 0;
        configure?.Invoke();
        Host.StartSession();
        return Host.BringUpRound();
    }

    /// <summary>A powered light: the Animator on the "PoweredLight" object, its Light below it.</summary>
    public static Animator Light(Vector3 position)
    {
        var powered = new GameObject("PoweredLight") { tag = "PoweredLight" };
        powered.transform.position = position;
        var animator = powered.AddComponent<Animator>();
        animator.SetBool("on", true);
        Host.Child(powered, "Light").AddComponent<Light>();
        return animator;
    }

    public static T Item<T>(Vector3 position, PlayerControllerB holder = null) where T : GrabbableObject
    {
        var go = new GameObject(typeof(T).Name);
        go.transform.position = position;
        go.AddComponent<BoxCollider>();
        var item = go.AddComponent<T>();
        if (holder) holder.ItemSlots[holder.ItemSlots.ToList().IndexOf(null)] = item;
        return item;
    }

    public static FlashlightItem Flashlight(PlayerControllerB holder)
    {
        var flashlight = Item<FlashlightItem>(holder.transform.position, holder);
        flashlight.flashlightBulb = Host.Child(flashlight.gameObject, "Bulb").AddComponent<Light>();
        return flashlight;
    }

    public static WalkieTalkie Walkie(bool inUse, PlayerControllerB holder = null)
    {
        var walkie = Item<WalkieTalkie>(Vector3.zero, holder);
        walkie.isBeingUsed = inUse;
        walkie.target = walkie.gameObject.AddComponent<AudioSource>();
        return walkie;
    }

    /// <summary>A bracken spawned from the game's network prefab.</summary>
    public static FlowermanAI Bracken(Vector3 position) =>
        UnityEngine.Object.Instantiate(NetworkManager.Singleton.NetworkConfig.Prefabs.m_Prefabs.Single(p => p.Prefab.name == "Flowerman").Prefab,
            position, Quaternion.identity).GetComponent<FlowermanAI>();

    public static T Enemy<T>(Vector3 position) where T : EnemyAI
    {
        var go = new GameObject(typeof(T).Name);
        go.transform.position = position;
        return go.AddComponent<T>();
    }

    public static AudioSource[] Sounds(string clip) =>
        UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.clip && s.clip.name == clip && s.isPlaying).ToArray();

    /// <summary>Runs frames for the time; true when the condition held on one of them.</summary>
    public static bool Ever(float seconds, Func<bool> condition, float deltaTime = 0.02f)
    {
        var seen = false;
        for (var t = 0f; t < seconds; t += deltaTime)
        {
            EngineLoop.Frame(deltaTime);
            seen |= condition();
        }
        return seen;
    }

    /// <summary>
    /// The Watcher as its prefab holds it, handed to the plug-in once as the plug-in hands on the
    /// bundle's: hand, grab point, IK target, breathing, effects, animator, scan node, view point,
    /// the detector, hand and vent colliders, and meshes.
    /// </summary>
    public static GameObject WatcherPrefab()
    {
        if (watcherPrefab) return watcherPrefab;
        watcherPrefab = EngineLoop.Prefab("Watcher");
        var watcher = watcherPrefab.AddComponent<WatcherAI>();
        watcher.enemyName = "Watcher";
        watcher.diversityEnemy = Diversity.Diversity.watcher;
        watcher.area = AreaType.Inside;
        watcher.enemyAnimator = watcherPrefab.AddComponent<Animator>();
        watcher.scannableNode = Host.Child(watcherPrefab, "ScanNode").AddComponent<ScanNodeProperties>();
        watcher.viewPoint = Host.Child(watcherPrefab, "Eye").transform;
        watcher.targetMask = 1 << 3;
        watcher.timeToBeAlerted = watcher.alertTimeBeforeChasing = 1f;
        watcher.hand = Host.Child(watcherPrefab, "Hand").transform;
        watcher.grabPoint = Host.Child(watcher.hand.gameObject, "GrabPoint").transform;
        watcher.ikTarget = Host.Child(watcherPrefab, "IKTarget").transform;
        watcher.breathing = watcherPrefab.AddComponent<AudioSource>();
        watcher.blood = watcherPrefab.AddComponent<VisualEffect>();
        watcher.bloodSlam = watcherPrefab.AddComponent<VisualEffect>();
        watcher.smoke = watcherPrefab.AddComponent<VisualEffect>();
        watcher.colliders = new[] { "PlayerDetector", "Hand", "Vent" }.Select(source =>
        {
            var part = Host.Child(watcherPrefab, source);
            part.AddComponent<AICollisionDetection>().sourceName = source;
            return (Collider)part.AddComponent<BoxCollider>();
        }).ToArray();
        watcher.meshRenderers = new[] { Host.Child(watcherPrefab, "Vent cover").AddComponent<MeshRenderer>() };
        watcher.skinnedMeshRenderers = new[] { Host.Child(watcherPrefab, "Body").AddComponent<SkinnedMeshRenderer>() };
        DiversityAIManager.RegisterEnemy(watcherPrefab);
        return watcherPrefab;
    }
}
