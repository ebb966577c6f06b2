using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Diversity.Items;
using Diversity.Misc;
using GameNetcodeStuff;
using UnityEngine;
using UnityEngine.Rendering;

namespace Diversity.Player;

/// <summary>
/// On every player (PlayerControllerBPatch adds it): the bracken's haunting of the helmet light, the
/// kidnap, the dress girl's isolation and the conditions that hits leave.
/// </summary>
public class PlayerRevamp : MonoBehaviour
{
    /// <summary>
    /// Set each frame by a living bracken in range; the helmet light (lastLight) flickers meanwhile.
    /// </summary>
    public bool isHaunted = false;
    public Light lastLight;

    /// <summary>
    /// Set while the dress girl chases this player (DressGirlAIPatch).
    /// </summary>
    public bool dressGirlHaunt = false;

    private PlayerControllerB player;
    private bool wasHaunted;
    private float lightIntensity;
    private float whisperTime;

    /// <summary>
    /// Each condition the player has, by its setting's name, with the seconds it has left.
    /// </summary>
    private readonly Dictionary<string, float> conditions = new Dictionary<string, float>();
    private float bleedTime;
    private Volume darkness;

    private void Awake()
    {
        player = GetComponent<PlayerControllerB>();
        darkness = gameObject.AddComponent<Volume>();
    }

    private void Update()
    {
        if (lastLight)
        {
            if (isHaunted && !wasHaunted) lightIntensity = lastLight.intensity;
            if (isHaunted) lastLight.intensity = FlashlightRevamp.Flickering(lightIntensity);
            else if (wasHaunted) lastLight.intensity = lightIntensity;
            wasHaunted = isHaunted;
        }

        if (dressGirlHaunt && player == StartOfRound.Instance.localPlayerController) Hallucinate();

        foreach (var condition in conditions.Keys.ToList())
        {
            conditions[condition] -= Time.deltaTime;
            if (conditions[condition] <= 0f || player.isPlayerDead) SetCondition(condition, false);
        }
        if (conditions.ContainsKey("Concussed")) player.drunkness = 1f;
        if (conditions.ContainsKey("Bleeding") && (bleedTime -= Time.deltaTime) <= 0f)
        {
            bleedTime = 5f;
            player.DamagePlayer(1);
        }
    }

    /// <summary>
    /// The dress girl isolates the player from the others and whispers around them now and then.
    /// </summary>
    private void Hallucinate()
    {
        DiversitySoundManager.StartSoundBypass();
        if ((whisperTime -= Time.deltaTime) > 0f) return;
        whisperTime = Random.Range(5f, 15f);
        var whisper = DiversitySoundManager.PlaySound(DiversitySoundManager.SoundType.DressGirlWhispers, true, 1f, 1f, false,
            transform.position, transform, 16f, 0f, 1f);
        DiversitySoundManager.Instance.currentGirlAudios.Add(whisper.gameObject);
    }

    /// <summary>
    /// The bracken carries the player off alive for as long as it holds them, then leaves them at
    /// the inside AI node farthest from it; the map dot shows again and local death is allowed again.
    /// </summary>
    public IEnumerator KidnapSequence(FlowermanAI braken)
    {
        do
        {
            player.transform.position = braken.transform.position;
            yield return null;
        } while (braken.inKillAnimation);

        var nodes = GameObject.FindGameObjectsWithTag("AINode");
        if (nodes.Length > 0)
            player.TeleportPlayer(nodes.OrderBy(n => Vector3.Distance(n.transform.position, braken.transform.position)).Last().transform.position);
        player.transform.Find("Misc/MapDot").gameObject.SetActive(true);
        StartOfRound.Instance.allowLocalPlayerDeath = true;
    }

    /// <summary>
    /// A hit may cause the conditions its damage suggests, each with a chance that grows with
    /// strength (1 at full health, 2 near death). A fractured limb rules out a broken one, as the
    /// settings say, and a condition the player has already is not caught again.
    /// </summary>
    public void ApplyConditions(DamageType type, float strength)
    {
        if (!Configuration.playerConditions.Value) return;
        var leg = Configuration.fracturedLeg.Value ? "Fractured Leg" : Configuration.brokenLeg.Value ? "Broken Leg" : null;
        var arm = Configuration.fracturedArm.Value ? "Fractured Arm" : Configuration.brokenArm.Value ? "Broken Arm" : null;
        var bleeding = Configuration.bleeding.Value ? "Bleeding" : null;
        switch (type)
        {
            case DamageType.Bitten:
                TryCondition(leg, strength);
                TryCondition(bleeding, strength);
                break;
            case DamageType.Mauled:
                TryCondition(arm, strength);
                TryCondition(bleeding, strength);
                TryCondition(Configuration.concussed.Value ? "Concussed" : null, strength);
                break;
            case DamageType.Burned:
                TryCondition(Configuration.blindness.Value ? "Blindness" : null, strength);
                break;
        }
    }

    private void TryCondition(string condition, float strength)
    {
        if (condition == null || conditions.ContainsKey(condition) || Random.value >= 0.25f * strength) return;
        SetCondition(condition, true);
        Diversity.mls.LogInfo($"{player.playerUsername} has: {condition}");
    }

    /// <summary>
    /// Gives or ends a condition's effect. One with no time setting lasts until the player dies.
    /// </summary>
    private void SetCondition(string condition, bool on)
    {
        if (on)
        {
            conditions[condition] = condition switch
            {
                "Fractured Leg" => Configuration.fracturedLegTime.Value,
                "Fractured Arm" => Configuration.fracturedArmTime.Value,
                "Bleeding" => Configuration.bleedingTime.Value,
                "Blindness" => Configuration.blindnessTime.Value,
                _ => float.PositiveInfinity
            };
        }
        else conditions.Remove(condition);

        switch (condition)
        {
            case "Fractured Leg":
                player.movementSpeed *= on ? 0.75f : 1f / 0.75f;
                break;
            case "Broken Leg":
                player.movementSpeed *= on ? 0.5f : 2f;
                break;
            case "Fractured Arm":
                player.carryWeight += on ? 0.25f : -0.25f;
                break;
            case "Broken Arm":
                player.carryWeight += on ? 0.5f : -0.5f;
                break;
            case "Blindness":
                darkness.weight = on ? 1f : 0f;
                break;
            case "Concussed":
                player.drunkness = on ? 1f : 0f;
                break;
        }
    }
}
