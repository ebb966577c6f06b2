/*
 * Unity component holding a public anger value that defaults to three.
 */
using Unity.Netcode;
using UnityEngine;

namespace Diversity.Misc;

public class BreakerBoxRevamp : MonoBehaviour
{
    public int anger = 3;
    void Update()
    {
    }
}
