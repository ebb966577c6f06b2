using Diversity.Misc;
using HarmonyLib;
using UnityEngine;

namespace Diversity.Patches;

/// <summary>
/// Creates the plug-in's sound manager beside the game's.
/// </summary>
[HarmonyPatch(typeof(SoundManager))]
internal class SoundManagerPatch
{
    [HarmonyPatch(typeof(SoundManager), "Start")]
    [HarmonyPostfix]
    private static void Start()
    {
        new GameObject("DiversitySoundManager").AddComponent<DiversitySoundManager>();
    }
}
