/*
 * Registers the mod's network prefabs with Netcode when the game's network manager starts. It also
 * attaches a BrakenRevamp to the Flowerman network prefab, so Brackens spawned from it already
 * carry the component.
 */
using System.Collections.Generic;
using HarmonyLib;
using UnityEngine;
using Diversity.Monsters;
using Diversity.Misc;
using Unity.Netcode;
using static UnityEngine.ParticleSystem;
using Diversity.Player;
using Unity.Collections;

namespace Diversity.Patches;

[HarmonyPatch(typeof(GameNetworkManager))]
internal class GameNetworkManagerPatch
{
    private static readonly List<GameObject> prefabs = new List<GameObject>();

    /// <summary>
    /// Only prefabs added before GameNetworkManager.Start runs are registered, and only when the
    /// walker option is on.
    /// </summary>
    public static void RegisterPrefab(GameObject prefab)
    {
        prefabs.Add(prefab);
    }

    [HarmonyPatch(typeof(GameNetworkManager), "Start")]
    [HarmonyPostfix]
    private static void Start()
    {
        if (Configuration.walker.Value)
        {
            foreach (var prefab in prefabs)
            {
                NetworkManager.Singleton.AddNetworkPrefab(prefab);
                Diversity.mls.LogInfo($"{prefab.name} Has been registered!");
            }
        }

        if (Configuration.brakenRevamp.Value)
        {
            foreach (var networkPrefab in NetworkManager.Singleton.NetworkConfig.Prefabs.m_Prefabs)
            {
                // The prefab is matched by its exact name, and a prefab with any other name is
                // left unchanged.
                if (networkPrefab.Prefab.name == "Flowerman")
                {
                    networkPrefab.Prefab.AddComponent<BrakenRevamp>();
                }
            }
        }
    }
}
