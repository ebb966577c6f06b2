using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Diversity.Misc;

/// <summary>
/// Plays the plug-in's sounds, each on an AudioSource of its own (SoundManagerPatch creates it).
/// </summary>
public class DiversitySoundManager : MonoBehaviour
{
    /// <summary>
    /// Each value is its clips' index in DiversityAssets.randomSoundAudioClipArray.
    /// </summary>
    public enum SoundType
    {
        BrackenScream,
        WatcherScream,
        WatcherScreamHit,
        DressGirlWhispers,
        WatcherScreech,
        VentHit,
        VentBanging,
        GroundSlam,
        BloodSplat,
        Stab
    }

    public static DiversitySoundManager Instance;

    /// <summary>
    /// The dress girl's whispers still around (PlayerRevamp adds them, DressGirlAIPatch clears them).
    /// </summary>
    public List<GameObject> currentGirlAudios = new List<GameObject>();

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// A sound heard the same everywhere, at the listener.
    /// </summary>
    public static AudioSource PlaySound(SoundType type, bool random, float volume, float spatialBlend)
    {
        return PlaySound(type, random, volume, spatialBlend, false, Vector3.zero, null, 500f, 0f, 1f);
    }

    public static AudioSource PlaySound(SoundType type, bool random, float volume, float spatialBlend, bool loop, Vector3 position,
        float maxDistance, float delay, float minDistance)
    {
        return PlaySound(type, random, volume, spatialBlend, loop, position, null, maxDistance, delay, minDistance);
    }

    /// <summary>
    /// Plays a clip of the type (a random one of them, or the first) at the position, under the
    /// parent when one is given, after the delay in seconds, and returns its source.
    /// </summary>
    public static AudioSource PlaySound(SoundType type, bool random, float volume, float spatialBlend, bool loop, Vector3 position,
        Transform parent, float maxDistance, float delay, float minDistance)
    {
        var clips = DiversityAssets.Instance.randomSoundAudioClipArray[(int)type].audioClips;
        var sound = new GameObject("Sound " + type);
        sound.transform.SetParent(parent, false);
        sound.transform.position = position;
        var source = sound.AddComponent<AudioSource>();
        source.clip = clips[random ? Random.Range(0, clips.Length) : 0];
        source.volume = volume;
        source.spatialBlend = spatialBlend;
        source.loop = loop;
        source.maxDistance = maxDistance;
        source.minDistance = minDistance;
        Instance.StartCoroutine(PlayAfter(source, delay));
        return source;
    }

    private static IEnumerator PlayAfter(AudioSource source, float delay)
    {
        yield return new WaitForSeconds(delay);
        if (source) source.Play();
    }

    public static void DeleteAudio(GameObject audio)
    {
        Destroy(audio);
    }

    /// <summary>
    /// Isolation: the other players' voices are muted for the local player.
    /// </summary>
    public static void StartSoundBypass()
    {
        SetVoicesMuted(true);
    }

    /// <summary>
    /// Lifts the isolation: every player is heard again.
    /// </summary>
    public static void StopSoundBypass()
    {
        SetVoicesMuted(false);
    }

    private static void SetVoicesMuted(bool muted)
    {
        foreach (var player in StartOfRound.Instance.allPlayerScripts)
        {
            if (player != StartOfRound.Instance.localPlayerController && player.currentVoiceChatAudioSource)
                player.currentVoiceChatAudioSource.mute = muted;
        }
    }
}
