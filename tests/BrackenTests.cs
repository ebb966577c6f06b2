using System.Linq;
using Diversity;
using Diversity.Items;
using Diversity.Misc;
using Diversity.Monsters;
using Diversity.Player;
using UnityEngine;
using Xunit;

public class BrackenTests
{
    [Fact]
    public void HauntsLightsRadarsAndPlayersInRange()
    {
        var player = Game.Start();
        // Lights 5 and 10 units from the bracken at the origin are expected to go off, while the
        // one 40 units away stays on.
        var near = new[] { Game.Light(new Vector3(5, 0, 0)), Game.Light(new Vector3(0, 0, 10)) };
        var far = Game.Light(new Vector3(40, 0, 0));
        RoundManager.Instance.FinishGeneratingLevel();
        var radar = Game.Item<RadarBoosterItem>(new Vector3(3, 0, 0));
        radar.radarEnabled = true;
        var flashlight = Game.Flashlight(player);
        player.helmetLight.intensity = 2f;
        var bracken = Game.Bracken(Vector3.zero);

        // The helmet light, set to 2 just above, must change while the player is near the bracken.
        // The radar booster 3 units away must be switched off.
        Assert.True(Game.Ever(2f, () => near.All(l => !l.GetBool("on")) && player.helmetLight.intensity != 2f));
        Assert.True(far.GetBool("on"));
        Assert.False(radar.radarEnabled);
        Assert.True(flashlight.GetComponent<FlashlightRevamp>().haunted);
        Assert.True(Game.Ever(0.5f, () => flashlight.flashlightBulb.intensity != 1f));

        // Moving the player 30 units away must clear the flashlight's haunted flag within 0.1 s.
        // It must also restore the helmet's 2 and the bulb's 1.
        player.transform.position = new Vector3(0, 0, 30);
        EngineLoop.Run(0.1f);
        Assert.False(flashlight.GetComponent<FlashlightRevamp>().haunted);
        Assert.Equal(2f, player.helmetLight.intensity);
        Assert.Equal(1f, flashlight.flashlightBulb.intensity);

        // Off for 60 to 120 s, then on again once the bracken is gone.
        EngineLoop.Run(57f, 0.1f);
        // The 57 s run stays short of the 60 s shortest off time. Moving the bracken 200 units
        // away then lets the lights come back within the further 62 s.
        Assert.All(near, l => Assert.False(l.GetBool("on")));
        bracken.transform.position = new Vector3(200, 0, 0);
        EngineLoop.Run(62f, 0.1f);
        Assert.All(near, l => Assert.True(l.GetBool("on")));
    }

    [Fact]
    public void BreakerSwitchedNearbyAngersItToTheChase()
    {
        var player = Game.Start();
        // The breaker sits 5 units from the player, while the light is 60 units away and the
        // bracken 100.
        var light = Game.Light(new Vector3(60, 0, 0));
        RoundManager.Instance.FinishGeneratingLevel();
        var flashlight = Game.Flashlight(player);
        var bracken = Game.Bracken(new Vector3(100, 0, 0));
        var breaker = new GameObject("BreakerBox").AddComponent<BreakerBox>();
        breaker.transform.position = new Vector3(5, 0, 0);
        EngineLoop.Frame();

        // The first two switches, 2.1 s apart, are each expected to make the light flicker once
        // and bring no scream. The third brings the scream, the permanent power cut and the chase.
        breaker.SwitchBreaker(true);
        EngineLoop.Run(2.1f);
        breaker.SwitchBreaker(true);
        EngineLoop.Run(2.1f);
        Assert.Equal(new[] { "Flicker", "Flicker" }, light.triggers);
        Assert.Empty(Game.Sounds("scream"));

        breaker.SwitchBreaker(true);
        Assert.True(Game.Ever(2.5f, () => !flashlight.flashlightBulb.enabled));
        Assert.Single(Game.Sounds("scream"));
        Assert.True(RoundManager.Instance.powerOffPermanently);
        Assert.False(light.GetBool("on"));
        Assert.Equal(1f, player.fearLevel);
        Assert.Contains(ScreenShakeType.Long, HUDManager.Instance.shakes);
        Assert.Same(player, bracken.targetPlayer);
        Assert.True(bracken.isInAngerMode);
        // The bracken's angerMeter is expected to equal the configured brakenAngerTime value.
        Assert.Equal(Configuration.brakenAngerTime.Value, bracken.angerMeter);

        // Switched from afar, or with BrakenAnger off, the breaker does nothing to it.
        player = Game.Start(() => Configuration.brakenAnger.Value = false);
        bracken = Game.Bracken(new Vector3(100, 0, 0));
        breaker = new GameObject("BreakerBox").AddComponent<BreakerBox>();
        EngineLoop.Frame();
        // The three switches are made with BrakenAnger off. The fourth, made with it back on,
        // comes with the player 8 units from this breaker, which stays at the origin. None of them
        // may raise angerLevel or cut the power.
        for (var i = 0; i < 3; i++) breaker.SwitchBreaker(true);
        Configuration.brakenAnger.Value = true;
        player.transform.position = new Vector3(8, 0, 0);
        breaker.SwitchBreaker(true);
        EngineLoop.Run(3f);
        Assert.Equal(0, bracken.GetComponent<BrakenRevamp>().angerLevel);
        Assert.Empty(Game.Sounds("scream"));
        Assert.False(RoundManager.Instance.powerOffPermanently);
    }

    [Fact]
    public void TakingTheApparatusAngersItFully()
    {
        // With ApparatusAnger off, equipping the apparatus must leave the power on. The second
        // scenario, with the setting at its default, expects one scream, the power off for good
        // and the bracken targeting and chasing the holder.
        var player = Game.Start(() => Configuration.apparatusAnger.Value = false);
        var bracken = Game.Bracken(new Vector3(100, 0, 0));
        var apparatus = Game.Item<LungProp>(Vector3.zero);
        apparatus.playerHeldBy = player;
        apparatus.EquipItem();
        EngineLoop.Run(2.5f);
        Assert.False(RoundManager.Instance.powerOffPermanently);

        player = Game.Start();
        bracken = Game.Bracken(new Vector3(100, 0, 0));
        apparatus = Game.Item<LungProp>(Vector3.zero);
        apparatus.playerHeldBy = player;
        EngineLoop.Frame();
        apparatus.EquipItem();
        EngineLoop.Run(2.5f);
        Assert.Single(Game.Sounds("scream"));
        Assert.True(RoundManager.Instance.powerOffPermanently);
        Assert.Same(player, bracken.targetPlayer);
        Assert.True(bracken.isInAngerMode);
    }

    [Fact]
    public void RollsTheBreakerEvery200Seconds()
    {
        // A breakerChance of 100 makes the roll certain: the breaker is still on after 199 s and
        // off after 200.1 s. With 0, it stays on past 201 s.
        Game.Start(() => Configuration.breakerChance.Value = 100);
        var light = Game.Light(new Vector3(60, 0, 0));
        RoundManager.Instance.FinishGeneratingLevel();
        var breaker = new GameObject("BreakerBox").AddComponent<BreakerBox>();
        Game.Bracken(Vector3.zero);
        EngineLoop.Run(199f, 0.1f);
        Assert.True(breaker.isPowerOn);
        EngineLoop.Run(1.1f, 0.1f);
        Assert.False(breaker.isPowerOn);
        Assert.False(light.GetBool("on"));

        Game.Start(() => Configuration.breakerChance.Value = 0);
        breaker = new GameObject("BreakerBox").AddComponent<BreakerBox>();
        Game.Bracken(Vector3.zero);
        EngineLoop.Run(201f, 0.1f);
        Assert.True(breaker.isPowerOn);
    }

    [Fact]
    public void KillAnimationAtFullAngerSpeaksOnWalkiesInUse()
    {
        var player = Game.Start(() => Configuration.brakenSpace.Value = false);
        // The first and third walkies are in use and the second is idle.
        var walkies = new[] { Game.Walkie(true), Game.Walkie(false), Game.Walkie(true) };
        var bracken = Game.Bracken(new Vector3(100, 0, 0));
        EngineLoop.Frame();
        // An angerLevel of 3 is the full anger that makes the kill reach the walkies.
        bracken.GetComponent<BrakenRevamp>().angerLevel = 3;

        bracken.OnCollideWithPlayer(player.GetComponent<Collider>());
        // The first in-use walkie must play the single line "you're next" by 2.05 s. The second
        // in-use walkie plays its line within the next 2 s, and the idle one stays silent.
        EngineLoop.Run(2.05f);
        Assert.Equal("you're next", Assert.Single(walkies[0].target.oneShots).name);
        Assert.Empty(walkies[2].target.oneShots);
        EngineLoop.Run(2f);
        Assert.Single(walkies[2].target.oneShots);
        Assert.Empty(walkies[1].target.oneShots);
    }

    [Fact]
    public void KidnapsOnContactOnceInsteadOfKilling()
    {
        var player = Game.Start();
        // AI nodes lie 20 and 80 units away. After the kidnap, the player is expected at the far
        // node, with the map dot hidden until then.
        var node = new GameObject("far node") { tag = "AINode" };
        node.transform.position = new Vector3(0, 0, 80);
        new GameObject("near node") { tag = "AINode" }.transform.position = new Vector3(0, 0, 20);
        var bracken = Game.Bracken(new Vector3(5, 0, 0));
        var mapDot = player.transform.Find("Misc/MapDot").gameObject;
        EngineLoop.Frame();

        bracken.OnCollideWithPlayer(player.GetComponent<Collider>());
        Assert.True(bracken.GetComponent<BrakenRevamp>().kidnapped);
        Assert.False(mapDot.activeSelf);
        // The player must stay alive and in place for 1.9 s and be at the far node by 2.2 s. Local
        // player death must then be allowed again.
        EngineLoop.Run(1.9f);
        Assert.False(player.isPlayerDead);
        Assert.Equal(new Vector3(5, 0, 0), player.transform.position);
        EngineLoop.Run(0.3f);
        Assert.False(player.isPlayerDead);
        Assert.Equal(node.transform.position, player.transform.position);
        Assert.True(mapDot.activeSelf);
        Assert.True(StartOfRound.Instance.allowLocalPlayerDeath);

        // A second contact is an ordinary kill.
        player.transform.position = bracken.transform.position;
        bracken.OnCollideWithPlayer(player.GetComponent<Collider>());
        EngineLoop.Run(2f);
        Assert.True(player.isPlayerDead);

        // With the compatibility setting, only once the carry and the neck sound have begun.
        player = Game.Start(() => Configuration.brakenSnatchCompatibility.Value = true);
        bracken = Game.Bracken(new Vector3(5, 0, 0));
        EngineLoop.Frame();
        bracken.OnCollideWithPlayer(player.GetComponent<Collider>());
        // At 0.9 s the bracken carries the body but has not kidnapped. By 1.1 s it has, and the
        // player is still alive 3 s later.
        EngineLoop.Run(0.9f);
        Assert.True(bracken.carryingPlayerBody);
        Assert.False(bracken.GetComponent<BrakenRevamp>().kidnapped);
        EngineLoop.Run(0.2f);
        Assert.True(bracken.GetComponent<BrakenRevamp>().kidnapped);
        EngineLoop.Run(3f);
        Assert.False(player.isPlayerDead);
    }
}
