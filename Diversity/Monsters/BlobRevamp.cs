using Diversity.Misc;
using UnityEngine;

namespace Diversity.Monsters;

/// <summary>
/// On a blob's body part (BlobAIPatch adds it): an item that touches it and is not held is caught
/// into the blob's PullObjects.
/// </summary>
public class BlobRevamp : MonoBehaviour
{
    public PullObjects pull;

    private void OnTriggerEnter(Collider other)
    {
        var item = other.GetComponent<GrabbableObject>();
        if (item != null && !item.isHeld && !pull.props.Contains(item.gameObject))
            pull.props.Add(item.gameObject);
    }
}
