/*
 * BepInEx plugin entry point. On Awake it records itself as the shared instance and publishes the
 * logger and config file through static fields. It then loads configuration and assets and applies
 * Harmony patches one type at a time. Finally it uses reflection to run the assembly's non-public
 * RuntimeInitializeOnLoadMethod methods and logs that startup finished.
 */
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using Diversity.Patches;
using GraphicsAPI;
using HarmonyLib;
using LCCutscene;
using System.Reflection;
using Diversity.ScriptableObjects;
using Diversity.Misc;
using BepInEx.Bootstrap;
using UnityEngine;

namespace Diversity;

/// <summary>
/// Hard dependencies: BepInEx loads these two plugins first and will not load this one without
/// them.
/// </summary>
[BepInPlugin(modGUID, modName, modVersion)]
[BepInDependency(GraphicsAPIPlugin.modGUID)]
[BepInDependency(LCCutscenePlugin.modGUID)]
public class Diversity : BaseUnityPlugin
{
    private const string modGUID = "Chaos.Diversity";
    private const string modName = "Diversity";
    private const string modVersion = "2.1.0";

    /// <summary>
    /// Uses the plugin's GUID as its Harmony id, so every patch below is registered under that
    /// identity.
    /// </summary>
    readonly Harmony harmony = new(modGUID);

    public static Diversity Instance = null!;
    public static ManualLogSource mls = null!;
    public static ConfigFile config = null!;

	public static EnemyType longBoiType = null!;

    public static DiversityEnemy watcher = null!;

    void Awake()
    {
        // If Awake runs again on another object, the first plugin instance is kept.
        if (Instance == null)
        {
            Instance = this;
        }

        // These are set before Configuration.Load and Content.TryLoadAssets run, so the static
        // fields are already populated during those calls.
        mls = Logger;
        config = Config;

        Configuration.Load();
        Content.TryLoadAssets();

		// Each call applies only the patches declared in the named type; a patch class missing
		// from this list is never applied.
		harmony.PatchAll(typeof(BaboonBirdAIPatch));
        harmony.PatchAll(typeof(BlobAIPatch));
        harmony.PatchAll(typeof(BreakerBoxPatch));
        harmony.PatchAll(typeof(CentipedeAIPatch));
        harmony.PatchAll(typeof(CrawlerAIPatch));
        harmony.PatchAll(typeof(DressGirlAIPatch));
        harmony.PatchAll(typeof(FlashlightPatch));
        harmony.PatchAll(typeof(FlowermanAIPatch));
        harmony.PatchAll(typeof(GameNetworkManagerPatch));
        harmony.PatchAll(typeof(GrabbableObjectPatch));
        harmony.PatchAll(typeof(HoarderBugAIPatch));
        harmony.PatchAll(typeof(HUDPatch));
        harmony.PatchAll(typeof(LungPropPatch));
        harmony.PatchAll(typeof(ManualCameraRendererPatch));
        harmony.PatchAll(typeof(MouthDogAIPatch));
        harmony.PatchAll(typeof(PlayerControllerBPatch));
        harmony.PatchAll(typeof(PreInitPatch));
        harmony.PatchAll(typeof(PufferAIPatch));
        harmony.PatchAll(typeof(RadarBoosterItemPatch));
        harmony.PatchAll(typeof(RedLocustBeesPatch));
        harmony.PatchAll(typeof(RoundManagerPatch));
        harmony.PatchAll(typeof(SandSpiderAIPatch));
        harmony.PatchAll(typeof(ShipTeleporterPatch));
        harmony.PatchAll(typeof(SoundManagerPatch));
        harmony.PatchAll(typeof(SpringManAIPatch));
		harmony.PatchAll(typeof(StartOfRoundPatch));
        harmony.PatchAll(typeof(SteamValveHazardPatch));
        harmony.PatchAll(typeof(TerminalPatch));
        harmony.PatchAll(typeof(TimeOfDayPatch));

        harmony.PatchAll(typeof(Diversity));
        harmony.PatchAll(typeof(DiversityAIManagerRMPatch));

        var types = Assembly.GetExecutingAssembly().GetTypes();
        foreach (var type in types)
        {
            // Without BindingFlags.Public, only non-public methods are found, and Invoke passes no
            // target and no arguments, so marked methods must be static and parameterless.
            var methods = type.GetMethods(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
            foreach (var method in methods)
            {
                var attributes = method.GetCustomAttributes(typeof(RuntimeInitializeOnLoadMethodAttribute), false);
                if (attributes.Length > 0)
                {
                    method.Invoke(null, null);
                }
            }
        }

        mls.LogInfo("Diversity started.");
    }
}
