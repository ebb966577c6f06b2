/*
 * Checks the plug-in's changes to vanilla enemies and players through the Game helper. Each test
 * calls Game.Start, which resets the engine loop, patches and settings. It then builds enemies and
 * items by hand, drives frames with EngineLoop.Frame or Run, and asserts on speeds, health,
 * positions and components. Settings go into Game.Start's configure callback so they are in place
 * before the round comes up, or are changed mid-test to reach another branch. The strengths list
 * is shared between the Strength prefix and the conditions test that reads it back.
 */
using System.Collections.Generic;
using System.Linq;
using Diversity;
using Diversity.Misc;
using Diversity.Monsters;
using Diversity.Player;
using HarmonyLib;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;
using Xunit;

public class RevampTests
{
    /// <summary>
    /// Collects what each ApplyConditions call receives while the spy patch is on. It is static
    /// because Harmony patch methods must be static, and it is never cleared, so the final
    /// assertion in HitsGiveConditionsThatWearOff expects exactly the calls made under that one
    /// patch.
    /// </summary>
    private static readonly List<float> strengths = new();

    /// <summary>
    /// Harmony binds a prefix parameter to the patched method's argument of the same name, so this
    /// records ApplyConditions' strength. Rounding to two places lets values like 1.3 compare
    /// exactly as floats.
    /// </summary>
    private static void Strength(float strength) => strengths.Add(System.MathF.Round(strength, 2));

    [Fact]
    public void HitCrawlerSlowsThenRecovers()
    {
        Game.Start();
        var crawler = Game.Enemy<CrawlerAI>(Vector3.zero);
        crawler.gameObject.AddComponent<NavMeshAgent>().speed = 10f;
        // One frame lets the new crawler run its start-up before the first hit.
        EngineLoop.Frame();

        crawler.HitEnemy(1);
        EngineLoop.Frame();
        // A slowed crawler moves at 10 × (1 − crawlerSlowAmount); with an amount of 0.5, for
        // example, that is 5. The value is compared to three decimals.
        Assert.Equal(10f * (1 - Configuration.crawlerSlowAmount.Value), crawler.agent.speed, 3);
        // After 2.1 s the slow has worn off. The next hit comes too soon after the last one to
        // slow again, so half a second later the speed is still 10.
        EngineLoop.Run(2.1f);
        Assert.Equal(10f, crawler.agent.speed);
        crawler.HitEnemy(1);
        EngineLoop.Run(0.5f);
        Assert.Equal(10f, crawler.agent.speed);

        // Past the cooldown a hit slows it again, at 4 frames a second as well.
        EngineLoop.Run(0.5f, 0.25f);
        // Two rounds at a coarse 0.25 s step. Each 3.5 s wait lets the slow end and the cooldown
        // pass, so the next round's hit takes hold again.
        for (var i = 0; i < 2; i++)
        {
            crawler.HitEnemy(1);
            EngineLoop.Frame(0.25f);
            Assert.Equal(10f * (1 - Configuration.crawlerSlowAmount.Value), crawler.agent.speed, 3);
            EngineLoop.Run(3.5f, 0.25f);
            Assert.Equal(10f, crawler.agent.speed);
        }

        // Each crawler keeps its own slow: two hit together are both still slowed at 1.5 s.
        var other = Game.Enemy<CrawlerAI>(Vector3.zero);
        other.gameObject.AddComponent<NavMeshAgent>().speed = 10f;
        EngineLoop.Frame();
        crawler.HitEnemy(1);
        other.HitEnemy(1);
        EngineLoop.Run(1.5f);
        // Had the two crawlers shared one slow, the second hit would have replaced or ended the
        // first.
        Assert.True(crawler.agent.speed < 10f && other.agent.speed < 10f);
    }

    [Fact]
    public void InteractsInRangeFreeThePlayerFromTheCentipede()
    {
        // A hurt chance of 0 lets the clicks be counted without the clung player losing health.
        var clung = Game.Start(() => Configuration.hurtChance.Value = 0);
        var near = Host.SpawnPlayer(new Vector3(2, 0, 0));
        var far = Host.SpawnPlayer(new Vector3(10, 0, 0));
        var centipede = Game.Enemy<CentipedeAI>(Vector3.zero);
        centipede.clingingToPlayer = clung;
        EngineLoop.Frame();
        var health = clung.health;

        // Clicks from a player 10 units away are ignored, so the count stays 0.
        for (var i = 0; i < Configuration.clickAmount.Value; i++) far.Interact_performed(default);
        EngineLoop.Frame();
        Assert.Equal(0, centipede.GetComponent<CentipedeRevamp>().clicks);
        // One click short of clickAmount from the near player leaves the centipede attached and
        // the clung player unhurt. The clung player's own click then reaches the count, so clicks
        // from different players in range add together.
        for (var i = 0; i < Configuration.clickAmount.Value - 1; i++) near.Interact_performed(default);
        Assert.Equal(health, clung.health);
        EngineLoop.Frame();
        Assert.Same(clung, centipede.clingingToPlayer);
        clung.Interact_performed(default);
        EngineLoop.Frame();
        Assert.Null(centipede.clingingToPlayer);

        // Each try may hurt the clung player.
        Configuration.hurtChance.Value = 100;
        // The centipede is clung on again with every try set to hurt. Two tries take 10 health in
        // total.
        centipede.clingingToPlayer = clung;
        health = clung.health;
        near.Interact_performed(default);
        near.Interact_performed(default);
        Assert.Equal(health - 10, clung.health);
    }

    [Fact]
    public void BlobCarriesTheItemsItCatches()
    {
        var player = Game.Start();
        // A blob that is gone (listed first) keeps no other from letting go.
        var blob = Game.Enemy<BlobAI>(Vector3.zero);
        // The first blob gets one frame and is then destroyed, so the second blob is set up after
        // a gone one.
        Host.Child(blob.gameObject, "Armature");
        EngineLoop.Frame();
        Object.Destroy(blob.gameObject);
        blob = Game.Enemy<BlobAI>(Vector3.zero);
        // The second blob's collider sits on a part under its Armature. A trigger between that
        // part and the item is what makes the blob take the item.
        var part = Host.Child(Host.Child(blob.gameObject, "Armature"), "Part").AddComponent<BoxCollider>();
        var item = Game.Item<GrabbableObject>(new Vector3(1, 0, 0));
        EngineLoop.Frame();

        EngineLoop.Trigger(part, item.GetComponent<Collider>());
        blob.transform.position = new Vector3(5, 0, 0);
        // A frame after the blob moves to (5, 0, 0), the caught item is at the same point.
        EngineLoop.Frame();
        Assert.Equal(new Vector3(5, 0, 0), item.transform.position);

        // While a player holds the item, the blob does not pull it back. After the item is dropped
        // and 0.3 s pass, it is still at the player's spot (5, 0, 2), not at the blob's.
        item.isHeld = true;
        item.playerHeldBy = player;
        player.transform.position = new Vector3(5, 0, 2);
        EngineLoop.Run(0.3f);
        item.isHeld = false;
        EngineLoop.Run(0.3f);
        Assert.Equal(new Vector3(5, 0, 2), item.transform.position);

        // A restart with hydrogeneRevamp off. Neither PullObjects on the blob nor BlobRevamp on
        // its part is added.
        Game.Start(() => Configuration.hydrogeneRevamp.Value = false);
        blob = Game.Enemy<BlobAI>(Vector3.zero);
        part = Host.Child(Host.Child(blob.gameObject, "Armature"), "Part").AddComponent<BoxCollider>();
        EngineLoop.Frame();
        Assert.Null(blob.GetComponent<PullObjects>());
        Assert.Null(part.GetComponent<BlobRevamp>());
    }

    [Fact]
    public void HitsGiveConditionsThatWearOff()
    {
        var player = Game.Start(() =>
        {
            // Bleeding and concussion are off, and the other conditions last 5 s. That way only
            // slowness, extra carry weight and darkness show, and all of them end within the 5.1 s
            // run below.
            Configuration.bleeding.Value = Configuration.concussed.Value = false;
            Configuration.fracturedLegTime.Value = Configuration.fracturedArmTime.Value = Configuration.blindnessTime.Value = 5f;
        });
        var crawler = Game.Enemy<CrawlerAI>(new Vector3(1, 0, 0));
        var bug = Game.Enemy<HoarderBugAI>(new Vector3(1, 0, 0));
        bug.inChase = true;
        var blob = Game.Enemy<BlobAI>(new Vector3(1, 0, 0));
        Host.Child(blob.gameObject, "Armature");
        EngineLoop.Frame();
        var collider = player.GetComponent<Collider>();
        var darkness = player.GetComponent<Volume>();

        // The collision repeats every 0.25 s until one applies. It takes the base speed of 4.6 to
        // 4.6 × 0.75 = 3.45, and a further hit does not lower it more.
        Assert.True(Game.Ever(10f, () => { crawler.OnCollideWithPlayer(collider); return player.movementSpeed < 4.6f; }, 0.25f));
        Assert.Equal(4.6f * 0.75f, player.movementSpeed, 3);
        crawler.OnCollideWithPlayer(collider);
        Assert.Equal(4.6f * 0.75f, player.movementSpeed, 3);
        // A chasing hoarding bug raises carry weight above 1, and the blob brings the darkness
        // volume to full weight.
        Assert.True(Game.Ever(10f, () => { bug.OnCollideWithPlayer(collider); return player.carryWeight > 1f; }, 0.25f));
        Assert.True(Game.Ever(10f, () => { blob.OnCollideWithPlayer(collider); return darkness.weight == 1f; }, 0.25f));
        // 5.1 s is past every 5 s condition time, so speed, carry weight and darkness are back at
        // their base values.
        EngineLoop.Run(5.1f);
        Assert.Equal(4.6f, player.movementSpeed, 3);
        Assert.Equal(1f, player.carryWeight, 3);
        Assert.Equal(0f, darkness.weight);

        // A centipede's maul on its damage ticks; a broken arm where fractures are off.
        Configuration.fracturedArm.Value = false;
        var centipede = Game.Enemy<CentipedeAI>(Vector3.zero);
        centipede.clingingToPlayer = player;
        // Health is set back to 100 every frame, so the clung player lives through up to 60 s of
        // the centipede's damage ticks, waiting for carry weight 1.5.
        Assert.True(Game.Ever(60f, () => { player.health = 100; return player.carryWeight == 1.5f; }, 0.25f));

        // A hit's strength rises from 1 at full health to 2 at none.
        var spy = new Harmony("spy");
        // The spy is a prefix on ApplyConditions that appends each call's strength to strengths.
        spy.Patch(AccessTools.Method(typeof(PlayerRevamp), "ApplyConditions"), new HarmonyMethod(typeof(RevampTests), nameof(Strength)));
        // At 70 health the strength is 1 + (100 − 70) / 100 = 1.3, and three calls record it. At
        // 10 health the blob's hit gives 1 + 90 / 100 = 1.9.
        player.health = 70;
        crawler.OnCollideWithPlayer(collider);
        bug.OnCollideWithPlayer(collider);
        EngineLoop.Run(2f);
        player.health = 10;
        blob.OnCollideWithPlayer(collider);
        // Removed before the assertion, so no later Game.Start runs with the spy still in place.
        spy.UnpatchAll("spy");
        Assert.Equal(new[] { 1.3f, 1.3f, 1.3f, 1.9f }, strengths);

        // None with PlayerConditions off, nor for a player without the revamp.
        player = Game.Start(() => Configuration.playerConditions.Value = false);
        var other = Host.SpawnPlayer(new Vector3(0, 0, 1));
        crawler = Game.Enemy<CrawlerAI>(new Vector3(1, 0, 0));
        EngineLoop.Frame();
        // The second player loses its PlayerRevamp, so it must get no conditions even while the
        // setting is on.
        Object.Destroy(other.GetComponent<PlayerRevamp>());
        // The setting is set again here. Inside the loop it is off for the first player's hit and
        // on only for the second player's, and no step may slow either player or add carry weight.
        Configuration.playerConditions.Value = false;
        Assert.False(Game.Ever(10f, () =>
        {
            crawler.OnCollideWithPlayer(player.GetComponent<Collider>());
            Configuration.playerConditions.Value = true;
            crawler.OnCollideWithPlayer(other.GetComponent<Collider>());
            Configuration.playerConditions.Value = false;
            return player.movementSpeed < 4.6f || player.carryWeight > 1f || other.movementSpeed < 4.6f;
        }, 0.25f));
    }
}
