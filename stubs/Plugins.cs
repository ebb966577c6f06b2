// Stand-ins for the two plug-ins Diversity depends on, GraphicsAPI and LCCutscene: loadable
// BepInEx plug-ins with their GUIDs and nothing else, since Diversity calls nothing of theirs.
using BepInEx;

namespace GraphicsAPI
{
    [BepInPlugin(modGUID, "GraphicsAPI", "1.0.0")]
    public class GraphicsAPIPlugin : BaseUnityPlugin
    {
        public const string modGUID = "GraphicsAPI";
    }
}

namespace LCCutscene
{
    [BepInPlugin(modGUID, "LCCutscene", "1.0.0")]
    public class LCCutscenePlugin : BaseUnityPlugin
    {
        public const string modGUID = "LCCutscene";
    }
}
