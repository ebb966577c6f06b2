using Unity.Netcode;
using UnityEngine;

namespace Diversity;

public class DiversityBehaviour : MonoBehaviour
{
    /// <summary>
    /// Starts at 3 and is never changed within this class.
    /// </summary>
    public int anger = 3;
    void Update()
    {
    }
}
