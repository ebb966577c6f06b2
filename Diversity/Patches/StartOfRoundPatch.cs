using Diversity.Misc;
using HarmonyLib;

namespace Diversity.Patches;

/// <summary>
/// Puts the round's shared revamp state on StartOfRound, and the Walker into every level's outside
/// enemies.
/// </summary>
[HarmonyPatch(typeof(StartOfRound))]
internal class StartOfRoundPatch
{
    [HarmonyPatch(typeof(StartOfRound), "Start")]
    [HarmonyPostfix]
    private static void Start(StartOfRound __instance)
    {
        StartOfRoundRevamp.Instance = __instance.gameObject.AddComponent<StartOfRoundRevamp>();

        if (!Configuration.walker.Value) return;
        foreach (var level in __instance.levels)
        {
            if (!level.OutsideEnemies.Exists(x => x.enemyType == Diversity.longBoiType))
                level.OutsideEnemies.Add(new SpawnableEnemyWithRarity { enemyType = Diversity.longBoiType, rarity = Configuration.walkerChance.Value });
        }
    }
}
