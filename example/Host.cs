using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx.Bootstrap;
using GameNetcodeStuff;
using GraphicsAPI;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// What the game and its mod loader do for the plug-in: load it, host a session, bring up a round's
/// objects. Objects the game's scenes and prefabs would hold are built here as plainly as they go.
/// </summary>
public static class Host
{
    /// <summary>
    /// Loads the two dependency plug-ins and the built Diversity.dll through the chainloader, with
    /// their settings in configFolder.
    /// </summary>
    public static void LoadPlugins(string configFolder)
    {
        var diversity = Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, "Diversity.dll"));
        Chainloader.LoadPlugins(configFolder, typeof(GraphicsAPIPlugin).Assembly, diversity);
    }

    /// <summary>
    /// Starts the session as its host, with the game's network prefabs registered.
    /// </summary>
    public static void StartSession()
    {
        var networkManager = new GameObject("NetworkManager").AddComponent<NetworkManager>();
        var flowerman = EngineLoop.Prefab("Flowerman");
        flowerman.AddComponent<FlowermanAI>().crackNeckAudio = flowerman.AddComponent<AudioSource>();
        networkManager.AddNetworkPrefab(flowerman);
        networkManager.StartHost();
    }

    /// <summary>
    /// Brings up the round's managers and the local player, runs the first frame and generates the
    /// level. Returns the local player.
    /// </summary>
    public static PlayerControllerB BringUpRound()
    {
        var level = ScriptableObject.CreateInstance<SelectableLevel>();
        level.name = "Experimentation";
        new GameObject("StartOfRound").AddComponent<StartOfRound>().levels = new[] { level };
        new GameObject("RoundManager").AddComponent<RoundManager>().currentLevel = level;
        new GameObject("GameNetworkManager").AddComponent<GameNetworkManager>();
        new GameObject("SoundManager").AddComponent<SoundManager>().diageticMixer =
            new AudioMixer { groups = new[] { new AudioMixerGroup { name = "SFX" } } };
        new GameObject("HUDManager").AddComponent<HUDManager>();
        new GameObject("TimeOfDay").AddComponent<TimeOfDay>();
        var player = SpawnPlayer(Vector3.zero);
        StartOfRound.Instance.localPlayerController = GameNetworkManager.Instance.localPlayerController = player;
        EngineLoop.Frame();
        RoundManager.Instance.FinishGeneratingLevel();
        return player;
    }

    /// <summary>
    /// A player as the game's player prefab holds one, joined to the round.
    /// </summary>
    public static PlayerControllerB SpawnPlayer(Vector3 position)
    {
        var round = StartOfRound.Instance;
        var id = (ulong)round.allPlayerScripts.Length;
        var go = new GameObject("Player" + id) { tag = "Player" };
        go.transform.position = position;
        go.AddComponent<BoxCollider>();
        var player = go.AddComponent<PlayerControllerB>();
        player.playerClientId = player.actualClientId = player.OwnerClientId = id;
        player.playerUsername = "Player #" + id;
        player.thisPlayerBody = go.transform;
        player.playerGlobalHead = Child(go, "Head").transform;
        player.playerGlobalHead.localPosition = new Vector3(0, 2, 0);
        Child(go, "PlayerPhysicsBox").AddComponent<BoxCollider>().gameObject.layer = 3;
        Child(Child(go, "Misc"), "MapDot");
        player.helmetLight = Child(go, "HelmetLight").AddComponent<Light>();
        player.helmetLight.enabled = false;
        player.currentVoiceChatAudioSource = go.AddComponent<AudioSource>();
        round.allPlayerScripts = round.allPlayerScripts.Append(player).ToArray();
        round.connectedPlayersAmount = round.allPlayerScripts.Length - 1;
        return player;
    }

    public static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }
}
