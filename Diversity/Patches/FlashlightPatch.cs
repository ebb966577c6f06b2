/*
 * While the Bracken revamp is on, Start gives each flashlight a FlashlightRevamp. The Update
 * postfix then overwrites the bulb intensity with the revamp's currentIntensity on every frame the
 * flashlight is haunted.
 */
using Diversity.Items;
using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;

namespace Diversity.Patches;

[HarmonyPatch(typeof(FlashlightItem))]
public class FlashlightPatch : MonoBehaviour
{
    /// <summary>
    /// Both fields are static, so all flashlights share one haunted flag and one timer.
    /// </summary>
    private static bool wasHaunted;
    private static float timeElapsed;

    [HarmonyPatch(typeof(FlashlightItem), "Update")]
    [HarmonyPostfix]
    private static void Update(FlashlightItem __instance)
    {
        if (Configuration.brakenRevamp.Value)
        {
            var comp = __instance.gameObject.GetComponent<FlashlightRevamp>();

            if (comp)
            {
                if (comp.haunted)
                {
                    if (!wasHaunted) wasHaunted = true;
                    // As a postfix this runs after the game's Update, so the revamp's intensity
                    // replaces whatever the game set that frame.
                    __instance.flashlightBulb.intensity = comp.currentIntensity;

                    timeElapsed = 0f;
                }
                else
                {
                    // wasHaunted clears only after one full second without a haunted frame,
                    // because any haunted frame resets the count to zero.
                    timeElapsed += Time.deltaTime;
                    if (timeElapsed >= 1f)
                    {
                        wasHaunted = false;
                    }
                }
            }
        }
    }

    [HarmonyPatch(typeof(FlashlightItem), "Start")]
    [HarmonyPrefix]
    public static void Start(FlashlightItem __instance)
    {
        if (Configuration.brakenRevamp.Value)
        {
            var comp = __instance.gameObject.GetComponent<FlashlightRevamp>();

            if (!comp)
            {
                __instance.gameObject.AddComponent<FlashlightRevamp>();
                Diversity.mls.LogInfo("Added FlashlightRevamp to: " + __instance.gameObject.name);
            }
        }
    }
}
