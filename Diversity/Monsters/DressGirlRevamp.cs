/*
 * Loads the DressGirlWhispers clips at Start. Through TryWalkieTalkie, it plays a random one on
 * each in-use walkie-talkie carried by the given player once timeElapsed passes a random
 * threshold.
 */
using Diversity.Misc;
using GameNetcodeStuff;
using HarmonyLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UIElements;

namespace Diversity.Monsters
{
    public class DressGirlRevamp : MonoBehaviour
    {
        public List<AudioClip>audios = new List<AudioClip>();

        /// <summary>
        /// Only compared and reset in this class, never advanced here.
        /// </summary>
        public float timeElapsed = 0f;
        private void Start()
        {
            foreach (AudioClip clip in DiversityAssets.Instance.randomSoundAudioClipArray[(int)DiversitySoundManager.SoundType.DressGirlWhispers].audioClips)
            {
                audios.Add(clip);
            }
        }
        public void TryWalkieTalkie(PlayerControllerB player)
        {
            // The threshold is rolled again on each call: 45 to 180 seconds times
            // walkieTalkieFrequency, so a factor of 0.5 gives 22.5 to 90 seconds. The timer resets
            // even when the player is null or carries no walkie.
            if(timeElapsed >= UnityEngine.Random.Range(45f, 180f) * Configuration.walkieTalkieFrequency.Value)
            {
                timeElapsed = 0f;
                if(player == null) return;
                foreach(GrabbableObject item in player.ItemSlots)
                {
                    if (item != null)
                    {
                        WalkieTalkie walkie = item.gameObject.GetComponent<WalkieTalkie>();
                        if (walkie)
                        {
                            if (walkie.isBeingUsed)
                            {
                                // Each in-use walkie gets its own random clip, and a null clip
                                // ends the method for the remaining items.
                                AudioClip clip = audios[UnityEngine.Random.Range(0, audios.Count)];
                                if(!clip) return;
                                walkie.target.PlayOneShot(clip);
                                Diversity.mls.LogInfo("Transmiting audio.");
                            }
                        }
                    }
                }
            }
        }
    }
}
