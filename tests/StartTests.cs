/*
 * Checks start-up as Game.Start drives it. It looks at load order in the captured console log, the
 * settings file written to disk, the Harmony patches and RPC handler the plug-in registers, the
 * network prefab list, and the level's outside enemies. Each test starts the game again, sometimes
 * with a setting changed in configure or in the file, and compares the plug-in's output with that
 * setting on and off.
 */
using System.IO;
using System.Linq;
using Diversity;
using Diversity.Monsters;
using HarmonyLib;
using Unity.Netcode;
using Xunit;

public class StartTests
{
    [Fact]
    public void LoadsThroughTheChainloaderWithItsSettingsAndPatches()
    {
        // A fixed folder, deleted first, so this start writes the settings file fresh and the
        // second start reads the edited copy back.
        var folder = Path.Combine(Path.GetTempPath(), "diversity-tests", "start");
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
        Game.Start(configFolder: folder);

        var log = Game.Log.ToString();
        // The Diversity loading line must appear later in the log than the GraphicsAPI and
        // LCCutscene lines.
        Assert.True(log.IndexOf("Loading [Diversity") > log.IndexOf("Loading [GraphicsAPI"));
        Assert.True(log.IndexOf("Loading [Diversity") > log.IndexOf("Loading [LCCutscene"));
        Assert.Contains("Diversity started.", log);
        var file = Path.Combine(folder, "Chaos.Diversity.cfg");
        var text = File.ReadAllText(file);
        Assert.Contains("[Hydregene]", text);
        // Matches one entry's full text: description, type, default and value, with \n line ends.
        Assert.Contains("## From how far should the Bracken be able to turn off lights?\n# Setting type: Single\n# Default value: 15\nBrakenRange = 15\n", text);
        Assert.Contains("Braken Snatch Compatibility = false", text);

        // Collects "Type.Method" names of every patched method whose owners include the plug-in's
        // Harmony ID.
        var patched = Harmony.GetAllPatchedMethods().Where(m => Harmony.GetPatchInfo(m).Owners.Contains("Chaos.Diversity")).Select(m => m.DeclaringType.Name + "." + m.Name).ToList();
        Assert.Contains("FlowermanAI.Start", patched);
        Assert.Contains("BreakerBox.SwitchBreaker", patched);
        Assert.Contains("PlayerControllerB.Interact_performed", patched);
        Assert.Contains("RoundManager.FinishGeneratingLevel", patched);
        Assert.True(NetworkManager.__rpc_func_table.ContainsKey(1895068683u));

        // The file is edited between starts. The second start must read 22.5 and keep it in the
        // file rather than write the default back.
        File.WriteAllText(file, text.Replace("BrakenRange = 15", "BrakenRange = 22.5"));
        Game.Start(configFolder: folder);
        Assert.Equal(22.5f, Configuration.brakenRange.Value);
        Assert.Contains("BrakenRange = 22.5", File.ReadAllText(file));
    }

    [Fact]
    public void RegistersTheWalkerAndPutsTheRevampOnTheBrackenPrefab()
    {
        Game.Start();
        var prefabs = NetworkManager.Singleton.NetworkConfig.Prefabs.m_Prefabs.Select(p => p.Prefab).ToList();
        Assert.Contains(prefabs, p => p.name == "Walker");
        // Both the Flowerman network prefab and a bracken spawned from it carry BrakenRevamp.
        Assert.NotNull(prefabs.Single(p => p.name == "Flowerman").GetComponent<BrakenRevamp>());
        Assert.NotNull(Game.Bracken(default).GetComponent<BrakenRevamp>());

        // Both settings are turned off in one chained assignment before the session starts.
        Game.Start(() => Configuration.walker.Value = Configuration.brakenRevamp.Value = false);
        prefabs = NetworkManager.Singleton.NetworkConfig.Prefabs.m_Prefabs.Select(p => p.Prefab).ToList();
        Assert.DoesNotContain(prefabs, p => p.name == "Walker");
        Assert.Null(prefabs.Single(p => p.name == "Flowerman").GetComponent<BrakenRevamp>());
    }

    [Fact]
    public void PutsTheWalkerIntoTheLevelsOutsideEnemies()
    {
        // The walker chance becomes the rarity of the level's single outside enemy entry, whose
        // type is the plug-in's longBoiType named WalkerType.
        Game.Start(() => Configuration.walkerChance.Value = 25);
        var walker = Assert.Single(StartOfRound.Instance.levels[0].OutsideEnemies);
        Assert.Same(Diversity.Diversity.longBoiType, walker.enemyType);
        Assert.Equal("WalkerType", walker.enemyType.name);
        Assert.Equal(25, walker.rarity);

        Game.Start(() => Configuration.walker.Value = false);
        Assert.Empty(StartOfRound.Instance.levels[0].OutsideEnemies);
    }
}
