using System.Linq;
using Diversity;
using Diversity.Misc;
using Diversity.Monsters;
using Diversity.Player;
using UnityEngine;
using Xunit;

public class DressGirlTests
{
    [Fact]
    public void WhispersOnTheHauntedPlayersWalkieInUse()
    {
        // With the frequency at 0.1, no whisper may come in the first 4.4 s, but one must by 18.4
        // s, and only on the haunted player's walkie in use.
        var player = Game.Start(() => Configuration.walkieTalkieFrequency.Value = 0.1f);
        var inUse = Game.Walkie(true, player);
        var idle = Game.Walkie(false, player);
        var girl = Game.Enemy<DressGirlAI>(new Vector3(10, 0, 0));
        girl.hauntingPlayer = player;

        EngineLoop.Run(4.4f);
        Assert.Empty(inUse.target.oneShots);
        EngineLoop.Run(14f);
        Assert.StartsWith("whisper", inUse.target.oneShots.First().name);
        Assert.Empty(idle.target.oneShots);

        Game.Start(() => Configuration.dressGirlRevamp.Value = false);
        girl = Game.Enemy<DressGirlAI>(new Vector3(10, 0, 0));
        EngineLoop.Frame();
        Assert.Null(girl.GetComponent<DressGirlRevamp>());
    }

    [Fact]
    public void ChaseIsolatesTheHauntedPlayerWithWhispers()
    {
        var player = Game.Start();
        var other = Host.SpawnPlayer(new Vector3(3, 0, 0));
        var girl = Game.Enemy<DressGirlAI>(new Vector3(10, 0, 0));
        girl.hauntingPlayer = player;
        EngineLoop.Frame();

        // During a 20 s chase, the other player's voice is muted and at least two whisper objects
        // play. Stopping the chase must destroy them all and unmute the voice, and none may return
        // in the next 20 s.
        girl.BeginChasing();
        EngineLoop.Run(20f);
        Assert.True(other.currentVoiceChatAudioSource.mute);
        var whispers = DiversitySoundManager.Instance.currentGirlAudios.ToList();
        Assert.True(whispers.Count >= 2);
        Assert.All(whispers, w => Assert.StartsWith("whisper", w.GetComponent<AudioSource>().clip.name));

        girl.StopChasing();
        Assert.Empty(DiversitySoundManager.Instance.currentGirlAudios);
        Assert.All(whispers, w => Assert.True(w == null));
        Assert.False(other.currentVoiceChatAudioSource.mute);
        EngineLoop.Run(20f);
        Assert.Empty(DiversitySoundManager.Instance.currentGirlAudios);

        // With isolation off, the chase sets no haunt flag, mutes no one and plays no whispers.
        player = Game.Start(() => Configuration.dressGirlIsolation.Value = false);
        other = Host.SpawnPlayer(new Vector3(3, 0, 0));
        girl = Game.Enemy<DressGirlAI>(new Vector3(10, 0, 0));
        girl.hauntingPlayer = player;
        EngineLoop.Frame();
        girl.BeginChasing();
        EngineLoop.Run(5f);
        Assert.False(player.GetComponent<PlayerRevamp>().dressGirlHaunt);
        Assert.False(other.currentVoiceChatAudioSource.mute);
        Assert.Empty(DiversitySoundManager.Instance.currentGirlAudios);
    }
}
