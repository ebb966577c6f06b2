/*
 * Eases a CrawlerAI's NavMesh agent back from a slowdown. While hasBeenhit is set, Update blends
 * speed and acceleration towards the stored previous values over 2 seconds and writes them to the
 * agent. A separate timer, which runs while onCooldown is set, ends the slowdown at 2 seconds and
 * clears onCooldown at 3.
 */
using Diversity.Misc;
using UnityEngine;

namespace Diversity.Monsters
{
    public class CrawlerRevamp : MonoBehaviour
    {
        private CrawlerAI crawler;

        /// <summary>
        /// slowAmount is read once when the class is first used, so later config changes are not
        /// picked up; timeElapsed and cooldown are each crawler's own.
        /// </summary>
        private static float slowAmount = Configuration.crawlerSlowAmount.Value;
        private float timeElapsed = 0f;
        private float cooldown = 0f;

        public bool onCooldown = false;

        public bool hasBeenhit = false;

        /// <summary>
        /// Nothing in this class sets the previous or current values, so they must already hold the
        /// normal and starting agent values when hasBeenhit becomes true.
        /// </summary>
        public float previousAgentSpeed = 0f;
        public float previousAgentAcceleration = 0f;
        public float currentAgentSpeed = 0f;
        public float currentAgentAcceleration = 0f;

        private void Start()
        {
            crawler = gameObject.GetComponent<CrawlerAI>();
        }

        private void Update()
        {
            if (crawler)
            {
                if (hasBeenhit == true)
                {
                    if(timeElapsed < 2)
                    {
                        // The Lerp start is the current value reduced by slowAmount on every
                        // frame, so the reduction compounds. For example, speed 4, slowAmount 0.5,
                        // previous 8 and timeElapsed 0.5 give Lerp(2, 8, 0.25) = 3.5. Acceleration
                        // aims at previousAgentAcceleration + 5 during the blend, then snaps to
                        // the plain value after 2 seconds.
                        currentAgentSpeed = Mathf.Lerp((currentAgentSpeed - currentAgentSpeed * slowAmount), previousAgentSpeed, timeElapsed / 2);
                        currentAgentAcceleration = Mathf.Lerp((currentAgentAcceleration - currentAgentAcceleration * slowAmount), previousAgentAcceleration+5, timeElapsed / 2);
                        timeElapsed += Time.deltaTime;
                    }
                    else
                    {
                        currentAgentSpeed = previousAgentSpeed;
                        currentAgentAcceleration = previousAgentAcceleration;
                    }
                    // The else branch guarantees this equality once timeElapsed reaches 2, so the
                    // slowdown always ends by then.
                    if (currentAgentSpeed == previousAgentSpeed)
                    {
                        hasBeenhit = false;
                        timeElapsed = 0;
                    }
                    crawler.agent.speed = currentAgentSpeed;
                    crawler.agent.acceleration = currentAgentAcceleration;
                }
                if (onCooldown)
                {
                    cooldown += Time.deltaTime;
                }
                // If the cooldown passes 2 seconds first, the slowdown stops at once and the agent
                // gets its previous values directly.
                if (onCooldown && cooldown > 2)
                {
                    if (hasBeenhit == true)
                    {
                        Diversity.mls.LogInfo("Crawler debuff hit is over.");
                        hasBeenhit = false;
                        timeElapsed = 0;
                        crawler.agent.speed = previousAgentSpeed;
                        crawler.agent.acceleration = previousAgentAcceleration;
                    }
                }
                if (onCooldown && cooldown > 3)
                {
                    Diversity.mls.LogInfo("Crawler debuff cooldown is over.");
                    onCooldown = false;
                    cooldown = 0;
                }
            }
        }
    }
}
