using System.Collections.Generic;
using Diversity.Monsters;
using Unity.Netcode;
using UnityEngine;

namespace Diversity.Misc;

/// <summary>
/// Round-wide state the revamps share, on the StartOfRound object (StartOfRoundPatch adds it).
/// </summary>
public class StartOfRoundRevamp : NetworkBehaviour
{
    public static StartOfRoundRevamp Instance;

    /// <summary>
    /// The level's powered lights (RoundManagerPatch); each one's parent holds its Animator.
    /// </summary>
    public List<GameObject> brackenLights = new List<GameObject>();

    /// <summary>
    /// Lights a bracken is flickering or holding off right now.
    /// </summary>
    public List<GameObject> affectedLights = new List<GameObject>();

    public List<RadarBoosterItem> radarBoosters = new List<RadarBoosterItem>();

    public List<PullObjects> currentBlobs = new List<PullObjects>();

    [ServerRpc(RequireOwnership = false)]
    public void KidnapServerRpc(ulong playerId)
    {
        KidnapClientRpc(playerId);
    }

    /// <summary>
    /// Every client marks the player as kidnapped: the map dot is hidden, and the victim's own
    /// client may not die until PlayerRevamp.KidnapSequence ends.
    /// </summary>
    [ClientRpc]
    public void KidnapClientRpc(ulong playerId)
    {
        var player = StartOfRound.Instance.allPlayerScripts[playerId];
        player.transform.Find("Misc/MapDot").gameObject.SetActive(false);
        if (StartOfRound.Instance.localPlayerController == player)
            StartOfRound.Instance.allowLocalPlayerDeath = false;
    }
}
