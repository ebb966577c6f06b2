using System.Collections.Generic;
using UnityEngine;

namespace Diversity.Misc;

/// <summary>
/// On a blob: the items its parts have caught (BlobRevamp) are carried along with it until they
/// are taken away (GrabbableObjectPatch lets go of one more than 1 unit off).
/// </summary>
public class PullObjects : MonoBehaviour
{
    public List<GameObject> props = new List<GameObject>();

    private void Update()
    {
        // An item gone from the level (destroyed) no longer Updates, so GrabbableObjectPatch can't
        // let go of it.
        props.RemoveAll(prop => !prop);
        foreach (var prop in props)
        {
            // A held item goes with the one holding it.
            if (!prop.GetComponent<GrabbableObject>().isHeld)
                prop.transform.position = transform.position;
        }
    }
}
