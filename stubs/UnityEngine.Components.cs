// Stand-in for Unity's built-in components and physics queries (UnityEngine), and for the engine
// namespaces the plug-in imports (AI, Audio, VFX, Rendering, UIElements, InputSystem). They keep
// their state; none of them renders, simulates or plays anything.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public LayerMask excludeLayers;
    }

    public class BoxCollider : Collider { }

    public class Rigidbody : Component { }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class Material : Object { }

    public class ParticleSystem : Component { }

    public class Light : Behaviour
    {
        public float intensity = 1;
        public float range = 10;
    }

    public class RuntimeAnimatorController : Object { }

    /// <summary>Keeps its bools, and the triggers set on it in order.</summary>
    public class Animator : Behaviour
    {
        private readonly List<string> trueBools = new();
        public readonly List<string> triggers = new();
        public float speed = 1;

        public bool GetBool(string name) => trueBools.Contains(name);

        public void SetBool(string name, bool value)
        {
            trueBools.Remove(name);
            if (value) trueBools.Add(name);
        }

        public void SetTrigger(string name) => triggers.Add(name);
    }

    public class AudioClip : Object { }

    /// <summary>Keeps its play state, and the clips played on it with PlayOneShot.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, playOnAwake = true, mute;
        public float volume = 1, pitch = 1, spatialBlend, spread, dopplerLevel = 1, reverbZoneMix = 1;
        public float minDistance = 1, maxDistance = 500;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        public readonly List<AudioClip> oneShots = new();

        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip oneShot) => oneShots.Add(oneShot);
    }

    public enum AudioReverbPreset { User }

    public class AudioReverbFilter : Behaviour
    {
        public AudioReverbPreset reverbPreset;
        public float dryLevel, room, roomHF, roomLF, decayTime, decayHFRatio, reflectionsLevel, reflectionsDelay;
        public float reverbLevel, reverbDelay, hfReference, lfReference, diffusion, density;
    }

    public class AudioLowPassFilter : Behaviour
    {
        public float cutoffFrequency = 5000;
    }

    /// <summary>A world with no obstacles: lines and rays hit nothing, and a sphere finds the
    /// enabled colliders within its radius on the mask's layers.</summary>
    public static class Physics
    {
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask) => false;

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) => false;

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (layerMask & 1 << c.gameObject.layer) != 0 &&
                Vector3.Distance(c.transform.position, position) <= radius).ToArray();
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, acceleration = 8;
        public bool isStopped;
    }

    public class NavMeshPath { }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }

    public class AudioMixer : Object
    {
        public AudioMixerGroup[] groups = { };
        public AudioMixerGroup[] FindMatchingGroups(string subPath) => groups.Where(g => g.name.StartsWith(subPath)).ToArray();
    }
}

namespace UnityEngine.VFX
{
    public class VisualEffect : Behaviour
    {
        public float playRate = 1;
        public void SendEvent(string eventName) { }
    }
}

namespace UnityEngine.Rendering
{
    /// <summary>A post-processing volume: its weight is how much of its effect is on screen.</summary>
    public class Volume : Behaviour
    {
        public float weight;
    }
}

namespace UnityEngine.Rendering.HighDefinition
{
    /// <summary>Only so the plug-in's import of this namespace resolves; nothing of it is called.</summary>
    public class HDAdditionalLightData : Behaviour { }
}

namespace UnityEngine.UIElements
{
    /// <summary>Only so the plug-in's import of this namespace resolves; nothing of it is called.</summary>
    public class VisualElement { }
}

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        public struct CallbackContext { }
    }
}

namespace Unity.Collections
{
    /// <summary>Only so the plug-in's import of this namespace resolves; nothing of it is called.</summary>
    public struct FixedString64Bytes { }
}

namespace TMPro
{
    /// <summary>Only so the plug-in's import of this namespace resolves; nothing of it is called.</summary>
    public class TMP_Text { }
}
