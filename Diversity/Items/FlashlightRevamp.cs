using System.Collections;
using UnityEngine;

namespace Diversity.Items;

/// <summary>
/// On each flashlight (FlashlightPatch adds it): a haunted flashlight's intensity flickers, and
/// FlashlightPatch puts currentIntensity on the bulb while haunted is set.
/// </summary>
public class FlashlightRevamp : MonoBehaviour
{
    public bool haunted = false;

    public float currentIntensity;

    private Light bulb;
    private float intensity;
    private bool wasHaunted;

    /// <summary>
    /// A flickering light's intensity this frame, around its steady one.
    /// </summary>
    public static float Flickering(float intensity)
    {
        return intensity * Random.Range(0.25f, 1.75f);
    }

    private void Start()
    {
        bulb = GetComponent<FlashlightItem>().flashlightBulb;
        intensity = currentIntensity = bulb.intensity;
    }

    private void Update()
    {
        currentIntensity = haunted ? Flickering(intensity) : intensity;
        // The bulb is steady again once the haunting ends.
        if (wasHaunted && !haunted) bulb.intensity = intensity;
        wasHaunted = haunted;
    }

    /// <summary>
    /// Switches the bulb off and on a few times, ending as it was.
    /// </summary>
    public IEnumerator Flicker()
    {
        for (var i = 0; i < 6; i++)
        {
            bulb.enabled = !bulb.enabled;
            yield return new WaitForSeconds(Random.Range(0.05f, 0.2f));
        }
    }
}
