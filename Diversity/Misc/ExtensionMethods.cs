namespace Diversity.Misc;

public static class ExtensionMethods
{
    /// <summary>
    /// Maps value from the range from1..to1 onto from2..to2, so 0.8 from 0.6..1 onto 0..1 is 0.5.
    /// </summary>
    public static float Remap(this float value, float from1, float to1, float from2, float to2)
    {
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
    }
}
