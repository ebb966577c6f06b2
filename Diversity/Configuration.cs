/*
 * Declares one static ConfigEntry field for each mod setting and fills them all in Load, which
 * binds each field through Diversity.config to a section, a key, a default and a description.
 * Every field stays null until Load has run, so Load must be called before any code reads an
 * entry's Value. Once bound, an entry holds the value saved in the config file under its section
 * and key, or the default given here if that key is not in the file yet. The comment headings
 * group the fields by what they tune.
 */
using BepInEx.Configuration;
using System.Linq;

namespace Diversity
{
    public class Configuration
    {
        // entities
        public static ConfigEntry<bool> spiderRevamp;
        /// <summary>
        /// Spider and Crawler each pair an on/off switch with a float tuning value in the same
        /// section, with defaults of 0.8 for spiders and 0.9 for crawlers.
        /// </summary>
        public static ConfigEntry<float> spiderSlowAmount;

        public static ConfigEntry<bool> crawlerRevamp;
        public static ConfigEntry<float> crawlerSlowAmount;

        public static ConfigEntry<bool> centipedeRevamp;
        /// <summary>
        /// These are int entries with defaults of 30 clicks and 10 for the hurt chance, and they
        /// share the Centipede section with centipedeRevamp.
        /// </summary>
        public static ConfigEntry<int> clickAmount;
        public static ConfigEntry<int> hurtChance;

        public static ConfigEntry<bool> brakenRevamp;
        public static ConfigEntry<bool> brakenSpace;
        /// <summary>
        /// This is the only Bracken flag that Load defaults to false; every other Bracken switch
        /// defaults to true.
        /// </summary>
        public static ConfigEntry<bool> brakenSnatchCompatibility;
        public static ConfigEntry<float> brakenRange;
        public static ConfigEntry<bool> brakenAnger;
        public static ConfigEntry<float> brakenAngerTime;
        /// <summary>
        /// FlickerChance defaults to 100 and BreakerChance to 75. Both are plain ints with no
        /// acceptable range attached when they are bound.
        /// </summary>
        public static ConfigEntry<int> flickerChance;
        public static ConfigEntry<int> breakerChance;
        public static ConfigEntry<bool> apparatusAnger;
        public static ConfigEntry<bool> chaseTriggerer;

        public static ConfigEntry<bool> dressGirlRevamp;
        public static ConfigEntry<float> walkieTalkieFrequency;
        public static ConfigEntry<bool> dressGirlIsolation;

        // player
        public static ConfigEntry<bool> playerConditions;
        public static ConfigEntry<bool> fullDarkness;
        public static ConfigEntry<float> fullDarknessIntensity;
        public static ConfigEntry<float> interactRange;

        // conditions
        public static ConfigEntry<bool> fracturedLeg;
        public static ConfigEntry<float> fracturedLegTime;
        public static ConfigEntry<bool> fracturedArm;
        public static ConfigEntry<float> fracturedArmTime;
        public static ConfigEntry<bool> brokenLeg;
        public static ConfigEntry<bool> brokenArm;
        public static ConfigEntry<bool> bleeding;
        public static ConfigEntry<float> bleedingTime;
        public static ConfigEntry<bool> blindness;
        public static ConfigEntry<float> blindnessTime;
        public static ConfigEntry<bool> concussed;

        // spawnables
        public static ConfigEntry<bool> walker;
        public static ConfigEntry<int> walkerChance;
        public static ConfigEntry<bool> watcher;
        public static ConfigEntry<int> watcherWeight;
        public static ConfigEntry<float> watcherSlamMultiplier;

        // misc
        public static ConfigEntry<bool> speaker;
        public static ConfigEntry<bool> posters;

        public static ConfigEntry<bool> shipCutscene;

        public static ConfigEntry<bool> pufferRevamp;

        public static ConfigEntry<bool> hydrogeneRevamp;

        /// <summary>
        /// Bind treats the section and key strings together as the identity of a setting in the
        /// file. If either string is renamed, the entry counts as a new setting, so a value a user
        /// saved under the old name is no longer read and the default comes back. The Bind calls do
        /// not depend on one another, so their order only decides where each assignment sits in
        /// this method.
        /// </summary>
        public static void Load()
        {
            // entities
            spiderRevamp = Diversity.config.Bind<bool>("Spider", "SpiderRevamp", true, "Should spider revamp be enabled?");
            spiderSlowAmount = Diversity.config.Bind<float>("Spider", "SpiderSlow", 0.8f, "How much slown should spiders be on hit?");

            crawlerRevamp = Diversity.config.Bind<bool>("Crawler", "CrawlerRevamp", true, "Should crawler revamp be enabled?");
            crawlerSlowAmount = Diversity.config.Bind<float>("Crawler", "CrawlerSlow", 0.9f, "How much slown should crawlers be on hit?");

            centipedeRevamp = Diversity.config.Bind<bool>("Centipede", "CentipedeRevamp", true, "Should centipede revamp be enabled?");
            clickAmount = Diversity.config.Bind<int>("Centipede", "ClickAmount", 30, "How many times should you have to click to remove the centipede from someone's head?");
            hurtChance = Diversity.config.Bind<int>("Centipede", "HurtChance", 10, "Chance of hurting the player when trying to free the centipede.");

            brakenRevamp = Diversity.config.Bind<bool>("Bracken", "BrakenRevamp", true, "Should Bracken revamp be enabled?");
            brakenSpace = Diversity.config.Bind<bool>("Bracken", "BrakenPersonnalSpace", true, "Should the Bracken have his own personnal space?");
            brakenSnatchCompatibility = Diversity.config.Bind<bool>("Bracken", "Braken Snatch Compatibility", false, "Enables compatibility with snatching bracken mod. (RECOMMENDED TO DISABLE IT IN SOLO!)");
            brakenRange = Diversity.config.Bind<float>("Bracken", "BrakenRange", 15f, "From how far should the Bracken be able to turn off lights?");
            brakenAnger = Diversity.config.Bind<bool>("Bracken", "BrakenAnger", true, "Should Bracken get angered from the breaker box?");
            // No type argument is written here. C# infers float from the 90f default, so the call
            // still yields the ConfigEntry<float> that the field expects.
            brakenAngerTime = Diversity.config.Bind("Bracken", "BrakenAngerTime", 90f, "How long should the Bracken stay angered when fully angered?");
            flickerChance = Diversity.config.Bind<int>("Bracken", "FlickerChance", 100, "Chance on flickering and turning off lights.");
            breakerChance = Diversity.config.Bind<int>("Bracken", "BreakerChance", 75, "Chance for the Bracken to turn off the breaker box.");
            apparatusAnger = Diversity.config.Bind<bool>("Bracken", "ApparatusAnger", true, "Should taking the Apparatus anger the Bracken?");
            chaseTriggerer = Diversity.config.Bind<bool>("Bracken", "ChaseTriggerer", true, "Should the Bracken chase the one who angered him?");

            dressGirlRevamp = Diversity.config.Bind<bool>("Dress Girl", "DressGirlRevamp", true, "Should Dress girl revamp be enabled?");
            walkieTalkieFrequency = Diversity.config.Bind<float>("Dress Girl", "WalkieTalkieFrequency", 1f, "How frequent should the Dress girl haunt the walkie-talkie?");
            dressGirlIsolation = Diversity.config.Bind<bool>("Dress Girl", "DressGirlIsolation", true, "Should Dress girl be able to isolate you and give you hallucinations? (Requires DressGirlRevamp to be enabled.)");

            // Puffer and hydrogene are declared under the misc heading but bound here, next to the
            // creature sections. Each Bind call stands alone, so the position has no effect.
            pufferRevamp = Diversity.config.Bind<bool>("Puffer", "Puffer Revamp", true, "Should the puffer revamp be enabled?");

            hydrogeneRevamp = Diversity.config.Bind<bool>("Hydregene", "Hydrogene Revamp", true, "Should the hydrogene revamp be enabled?");

            //player
            playerConditions = Diversity.config.Bind<bool>("Player", "PlayerConditions", true, "Should players be able to gain conditions?");
            fullDarkness = Diversity.config.Bind<bool>("Player", "FullDarkness", true, "Should players with no light source be completely in the dark?");
            fullDarknessIntensity = Diversity.config.Bind<float>("Player", "FullDarknessIntensity", 1f, "How intense should full darkness be?");
            interactRange = Diversity.config.Bind<float>("Player", "InteractRange", 3f, "How far can players remove centipede from their head?");

            // conditions
            fracturedLeg = Diversity.config.Bind<bool>("Conditions", "Fractured Leg", true, "Can players fracture their legs? (Will also disable broken legs.)");
            fracturedLegTime = Diversity.config.Bind<float>("Conditions", "Fractured Leg Time", 60f, "How long should fractured legs last?");
            fracturedArm = Diversity.config.Bind<bool>("Conditions", "Fractured Arm", true, "Can players fracture their arms? (Will also disable broken arms.");
            fracturedArmTime = Diversity.config.Bind<float>("Conditions", "Fractured Arm Time", 60f, "How long should fractured arms last?");
            brokenLeg = Diversity.config.Bind<bool>("Conditions", "Broken Leg", true, "Can players break their legs?");
            brokenArm = Diversity.config.Bind<bool>("Conditions", "Broken Arm", true, "Can players break their arms?");
            bleeding = Diversity.config.Bind<bool>("Conditions", "Bleeding", true, "Can players bleed?");
            bleedingTime = Diversity.config.Bind<float>("Conditions", "Bleeding Time", 300f, "How long should bleeding last?");
            blindness = Diversity.config.Bind<bool>("Conditions", "Blindness", true, "Can players be blinded?");
            blindnessTime = Diversity.config.Bind<float>("Conditions", "Blindness Time", 30f, "How long should blindness last? (in seconds)");
            concussed = Diversity.config.Bind<bool>("Conditions", "Concussed", true, "Can players concussed?");

            // spawnables
            walker = Diversity.config.Bind<bool>("Walker", "Walker", true, "Should the Walker be enabled?");
            // Its description gives the Walker a percentage rarity defaulting to 10, while the
            // Watcher below gets a spawn weight defaulting to 30, so the two entries describe
            // different scales.
            walkerChance = Diversity.config.Bind<int>("Walker", "Walker Spawn Chance", 10, "Rarity in % for the walker to spawn.");

            watcher = Diversity.config.Bind<bool>("Watcher", "Watcher", true, "Should the Watcher be enabled?");
            watcherWeight = Diversity.config.Bind<int>("Watcher", "Watcher Weight", 30, "Spawn weight of the Watcher.");
            // The 1 to 2 cap appears only in the description string. A plain string description
            // attaches no AcceptableValueRange, so this binding does not limit the stored value.
            watcherSlamMultiplier = Diversity.config.Bind<float>("Watcher", "Watcher Slam Multiplier", 1f, "Slam multiplier for the Watcher. (Capped between 1 to 2)");

            //misc
            speaker = Diversity.config.Bind<bool>("Speaker", "Voice lines", true, "Should the speaker voice lines be enabled?");
            posters = Diversity.config.Bind<bool>("Posters", "Posters", true, "Should the posters be enabled?");

            shipCutscene = Diversity.config.Bind<bool>("Cutscene", "Ship Cutscene", true, "Should the ship cutscene be enabled?");

        }
    }
}
