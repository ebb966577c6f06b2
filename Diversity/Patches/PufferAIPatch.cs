namespace Diversity.Patches;

/// <summary>
/// Applied by Diversity.Awake; it holds no patches yet, so it changes nothing.
/// The Puffer Revamp setting has no code yet.
/// </summary>
internal class PufferAIPatch
{
}
