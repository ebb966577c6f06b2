/*
 * Loads the mod's "diversity" asset bundle from the folder that holds this assembly. It then
 * passes the Walker and Watcher prefabs to their registration calls and stores their type assets
 * in static fields on Diversity.
 */
using Diversity.Misc;
using Diversity.Patches;
using Diversity.ScriptableObjects;
using System.Reflection;
using UnityEngine;

namespace Diversity
{
    public class Content
    {
        public static AssetBundle MainAssets;
        public static void TryLoadAssets()
        {
            // After the bundle has been assigned, later calls skip the whole block, so the prefabs
            // are registered only once.
            if (MainAssets == null)
            {
                MainAssets = AssetBundle.LoadFromFile(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "diversity"));
                Diversity.mls.LogInfo("Loaded asset bundle!");

                // These asset paths must exactly match the paths stored inside the bundle.
                GameNetworkManagerPatch.RegisterPrefab(MainAssets.LoadAsset<GameObject>("Assets/custom/diversity/walker/Prefab/Walker.prefab"));
                DiversityAIManager.RegisterEnemy(MainAssets.LoadAsset<GameObject>("Assets/custom/diversity/Watcher/Watcher.prefab"));

                Diversity.longBoiType = MainAssets.LoadAsset<EnemyType>("Assets/custom/diversity/walker/WalkerType.asset");
                Diversity.watcher = MainAssets.LoadAsset<DiversityEnemy>("Assets/custom/diversity/Watcher/Watcher.asset");

            }
        }
    }

}
