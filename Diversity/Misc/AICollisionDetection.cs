using Diversity.Monsters;
using GameNetcodeStuff;
using UnityEngine;

namespace Diversity.Misc;

/// <summary>
/// Sits on one of an enemy's child colliders and reports to the enemy's DiversityAI what reaches
/// it: a player touching it, and a player's hit on it.
/// </summary>
public class AICollisionDetection : MonoBehaviour, IHittable
{
    /// <summary>
    /// Set by DiversityAI.Awake.
    /// </summary>
    public DiversityAI mainScript;

    /// <summary>
    /// Tells the enemy which part was reached, such as "PlayerDetector", "Hand" or "Vent".
    /// </summary>
    public string sourceName;

    public bool recieveDamage = true;

    private void OnTriggerEnter(Collider other)
    {
        var player = other.GetComponent<PlayerControllerB>();
        if (player != null) mainScript.OnPlayerCollide(player, this);
    }

    public bool Hit(int force, Vector3 hitDirection, PlayerControllerB playerWhoHit = null, bool playHitSFX = false, int hitID = -1)
    {
        mainScript.OnHit(playerWhoHit, force, this);
        return true;
    }
}
