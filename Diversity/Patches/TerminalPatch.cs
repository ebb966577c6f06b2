namespace Diversity.Patches;

/// <summary>
/// Applied by Diversity.Awake; it holds no patches yet, so it changes nothing.
/// </summary>
internal class TerminalPatch
{
}
