using System.Linq;
using UnityEngine;

namespace Diversity.Misc;

/// <summary>
/// The plug-in's sound clips, loaded once from the asset bundle.
/// </summary>
public class DiversityAssets
{
    public class RandomAudioClip
    {
        public AudioClip[] audioClips;
    }

    private static DiversityAssets instance;
    public static DiversityAssets Instance => instance ??= new DiversityAssets();

    /// <summary>
    /// The clips of each DiversitySoundManager.SoundType, at the type's index; index 3 holds the
    /// dress girl's whispers.
    /// </summary>
    public RandomAudioClip[] randomSoundAudioClipArray;

    private static readonly string[][] clipPaths =
    {
        new[] { "bracken/scream.mp3" },
        new[] { "Watcher/scream.mp3" },
        new[] { "Watcher/scream hit.mp3" },
        new[] { "dressgirl/whisper 1.mp3", "dressgirl/whisper 2.mp3", "dressgirl/whisper 3.mp3" },
        new[] { "Watcher/screech.mp3" },
        new[] { "Watcher/vent hit.mp3" },
        new[] { "Watcher/vent banging.mp3" },
        new[] { "Watcher/ground slam 1.mp3", "Watcher/ground slam 2.mp3" },
        new[] { "Watcher/blood splat.mp3" },
        new[] { "Watcher/stab.mp3" },
    };

    private DiversityAssets()
    {
        randomSoundAudioClipArray = clipPaths.Select(paths => new RandomAudioClip
        {
            audioClips = paths.Select(path => Content.MainAssets.LoadAsset<AudioClip>("Assets/custom/diversity/" + path)).ToArray()
        }).ToArray();
    }
}
