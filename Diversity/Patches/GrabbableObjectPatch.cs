/*
 * At intervals, removes items from a blob's props list once they are more than 1 unit from that
 * blob.
 */
using System.Linq;
using Diversity.Misc;
using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;

namespace Diversity.Patches;

[HarmonyPatch(typeof(GrabbableObject))]
internal class GrabbableObjectPatch
{
    /// <summary>
    /// The counter is static, so every grabbable's Update adds to it. The check runs in whichever
    /// object's Update brings it to 0.25 s, and it covers that object only.
    /// </summary>
    private static float interval;

    [HarmonyPatch(typeof(GrabbableObject), "Update")]
    [HarmonyPrefix]
    private static void Update(GrabbableObject __instance)
    {
        interval += Time.deltaTime;

        if (interval >= 0.25f)
        {
            // Walks over a copy of the list. A blob that is gone is skipped.
            foreach (var pull in StartOfRoundRevamp.Instance.currentBlobs.ToList())
            {
                if (pull == null) continue;
                if (pull.gameObject == null) continue;
                var distance = Vector3.Distance(__instance.transform.position, pull.transform.position);

                // Example: an item in props that is 1.4 units away is removed, while one at 0.8
                // units stays.
                if (pull.props.Contains(__instance.gameObject) && distance > 1f)
                {
                    pull.props.Remove(__instance.gameObject);
                }
            }

            interval = 0;
        }
    }
}
