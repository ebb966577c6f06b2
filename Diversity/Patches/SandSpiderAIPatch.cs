namespace Diversity.Patches;

/// <summary>
/// Applied by Diversity.Awake; it holds no patches yet, so it changes nothing.
/// The SpiderRevamp and SpiderSlow settings have no code yet.
/// </summary>
internal class SandSpiderAIPatch
{
}
