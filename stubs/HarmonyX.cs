// Stand-in for HarmonyX's Harmony.PatchAll(Type), which the plug-in calls and Lib.Harmony lacks:
// it hands the one class on to Lib.Harmony's class processor.
using System;

namespace HarmonyLib
{
    public static class HarmonyXExtensions
    {
        public static void PatchAll(this Harmony harmony, Type type) => harmony.CreateClassProcessor(type).Patch();
    }
}
