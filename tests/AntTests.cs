using AC;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test gets a freshly loaded 2_LOCATION from the constructor, so no state from a previous
/// test carries over.
/// </summary>
public class AntTests : GameTest
{
    static GameObject Ant => Find("Ant");
    static Player Player => KickStarter.player;
    static Animator Animator => Find<Animator>("Sprite");
    /// <summary>
    /// The order is idle, walk, run, so one tuple assert covers all three sprite slots at once.
    /// </summary>
    static (string, string, string) Sprites => (Player.idleAnimSprite, Player.walkAnimSprite, Player.runAnimSprite);

    public AntTests() => Load("2_LOCATION");

    [Fact]
    public void ClimbingSwapsSpeedsSpritesAndSoundUntilItStops()
    {
        Ant.SendMessage("AntClimbUp", 2);
        Assert.Equal((2f, 2.5f), (Player.walkSpeedScale, Player.runSpeedScale));
        Assert.Equal(("AntClimbingIdle", "AntClimbing", "AntClimbing"), Sprites);
        Assert.Equal("AntClimb", Player.walkSound.name);
        // Climbing clears global 24, and stopping sets it again, so 24 is off only while the ant
        // climbs.
        Assert.True(PlayerClimbingAnimation.IsClimbing() && !GlobalVariables.GetBooleanValue(24));

        Ant.SendMessage("AntStopClimb");
        // Stopping brings the run scale back to 6 from the climb's 2.5; the walk scale is 2 both
        // while climbing and after.
        Assert.Equal((2f, 6f), (Player.walkSpeedScale, Player.runSpeedScale));
        Assert.Equal(("AntIdle", "AntWalkC", "AntRun"), Sprites);
        Assert.Equal("AntStep", Player.walkSound.name);
        Assert.True(!PlayerClimbingAnimation.IsClimbing() && GlobalVariables.GetBooleanValue(24));
    }

    [Fact]
    public void AJumpPlaysAndRestoresAndEveryEighthFalls()
    {
        Ant.SendMessage("AntJump", 3);
        Assert.True(GlobalVariables.GetBooleanValue(14) && !GlobalVariables.GetBooleanValue(24));
        Assert.True(Animator.GetCurrentAnimatorStateInfo(0).IsName("AntJump_DL") && Find<AudioSource>("JumpSound").clip.name == "AntJump");
        // While a jump plays all three sprites are empty, and the walk scale takes the message
        // argument, here 3.
        Assert.Equal(("", "", ""), Sprites);
        Assert.Equal(3, Player.walkSpeedScale);
        // 1.86 s outlasts the normal jump, after which the sprites, walk scale 2 and globals 14
        // and 24 are back.
        Host.Run(1.86f);
        Assert.Equal(("AntIdle", "AntWalkC", "AntRun"), Sprites);
        Assert.True(Player.walkSpeedScale == 2 && !GlobalVariables.GetBooleanValue(14) && GlobalVariables.GetBooleanValue(24));

        // The jump above plus these six make seven, so the next jump is the eighth and plays the
        // fall variant.
        for (int i = 0; i < 6; i++) Ant.SendMessage("AntJump", 3);
        Ant.SendMessage("AntJump", 3);
        Assert.True(Animator.GetCurrentAnimatorStateInfo(0).IsName("AntJumpFall_DL") && Find<AudioSource>("JumpSound").clip.name == "AntJumpFall");
        // A fall holds global 14 longer than a jump: it is still set at 3.3 s and cleared by 3.4
        // s.
        Host.Run(3.3f);
        Assert.True(GlobalVariables.GetBooleanValue(14));
        Host.Run(0.1f);
        Assert.False(GlobalVariables.GetBooleanValue(14));
    }

    [Fact]
    public void MoveToSavedPositionWalksToTheClickFacingThatWay()
    {
        Host.Click(new Vector3(1920, 540));
        Host.Step();
        // With the sprite unflipped this call starts no path. With x scale at -1 the second call
        // walks to the clicked point.
        Ant.SendMessage("MoveToSavedPosition");
        Assert.False(Player.IsMovingAlongPath());
        Player.spriteChild.localScale = new Vector3(-1, 1, 1);
        Ant.SendMessage("MoveToSavedPosition");
        Host.Run(6);
        // x is rounded to two decimals because the walk stops close to the target but not on it
        // exactly.
        Assert.Equal(new Vector3(10.67f, 0), new Vector3((float)System.Math.Round(Player.transform.position.x, 2), Player.transform.position.y));
    }

    [Fact]
    public void WithATargetHotspotTheAntWalksToItsMarkerAndUsesIt()
    {
        var hotspot = Find<Hotspot>("SleepingAnt");
        hotspot.walkToMarker = new GameObject("Marker", typeof(Marker)).GetComponent<Marker>();
        hotspot.walkToMarker.transform.position = new Vector3(-4, 0);
        bool used = false;
        hotspot.useInteraction = new GameObject("Use", typeof(ActionList)).GetComponent<ActionList>();
        hotspot.useInteraction.actions.Add(() => used = true);
        // With a target hotspot the ant walks to its marker at (-4, 0) and runs the use
        // interaction on arrival, between 1.9 s and 2.1 s.
        PlayerJumpAnimation.targetHotspot = hotspot;
        Ant.SendMessage("MoveToSavedPosition");
        Host.Run(1.9f);
        Assert.False(used);
        Host.Run(0.2f);
        Assert.True(used && Player.transform.position == new Vector3(-4, 0));

        used = false;
        PlayerJumpAnimation.targetHotspot = hotspot;
        Player.transform.position = Vector3.zero;
        Ant.SendMessage("MoveToSavedPosition");
        // A click while it walks cancels the trip, so the interaction never runs.
        Host.Click(Vector3.zero);
        Host.Run(3);
        Assert.False(used);
    }

    [Fact]
    public void WalkVariantsSetTheSpritesAndStopRestoresThem()
    {
        Ant.SendMessage("AntScaredWalk");
        Assert.Equal(("AntScared", "AntScaredWalk", "AntScaredRun"), Sprites);
        Ant.SendMessage("AntWalkLookUp");
        Assert.Equal(("AntIdle", "AntWalkLookUp", "AntRun"), Sprites);
        Ant.SendMessage("AntRunScared");
        Assert.Equal(("AntIdle", "AntRunScared", "AntRunScared"), Sprites);
        Ant.SendMessage("StopAntRun");
        Assert.Equal(("AntIdle", "AntWalkC", "AntRun"), Sprites);
    }

    [Fact]
    public void AStumbleStopsTheAntAndRestoresItAfter2Point5Seconds()
    {
        // A stumble needs global 24. NextRandom(0) forces the roll, so the stumble happens about 2
        // s into the walk.
        GlobalVariables.SetBooleanValue(24, true);
        Player.MoveToPoint(new Vector3(30, 1));
        Host.Run(1.9f);
        Host.NextRandom(0);
        Host.Run(0.2f);
        // A stumble zeroes both speeds, empties the walk and run sprites, mutes the footsteps and
        // sets global 22. All of it comes back 2.5 s later.
        Assert.Equal((0f, 0f, "", ""), (Player.walkSpeedScale, Player.runSpeedScale, Player.walkAnimSprite, Player.runAnimSprite));
        Assert.False(Find<AudioSource>("Footsteps").enabled);
        Assert.True(GlobalVariables.GetBooleanValue(22) && Logged("ActionList AntFallActions"));
        Assert.True(Animator.GetCurrentAnimatorStateInfo(0).IsName("AntWalkFall") && Find<AudioSource>("FallSound").isPlaying);
        Player.Halt();
        Host.Run(2.5f);
        Assert.Equal((2f, 6f, "AntWalkC", "AntRun"), (Player.walkSpeedScale, Player.runSpeedScale, Player.walkAnimSprite, Player.runAnimSprite));
        Assert.True(Find<AudioSource>("Footsteps").enabled && !GlobalVariables.GetBooleanValue(22));
    }

    [Theory]
    [InlineData("vertical")]
    [InlineData("climbing")]
    [InlineData("23")]
    [InlineData("24 unset")]
    public void NoStumbleWhereItIsRefused(string state)
    {
        GlobalVariables.SetBooleanValue(24, state != "24 unset");
        GlobalVariables.SetBooleanValue(23, state == "23");
        if (state == "climbing")
        {
            Ant.SendMessage("AntClimbUp", 2);
            // AntClimbUp clears 24, so it is set again here and climbing stays the only thing
            // refusing the stumble.
            GlobalVariables.SetBooleanValue(24, true);
        }
        Player.MoveToPoint(state == "vertical" ? new Vector3(0, 30) : new Vector3(30, 1));
        Host.Run(1.9f);
        Host.NextRandom(0);
        Host.Run(0.2f);
        Assert.False(GlobalVariables.GetBooleanValue(22));
    }

    [Fact]
    public void APauseHaltsTheAntAndResetsItsIdleUnlessScared()
    {
        // A pause halts the ant and puts its idle sprite back to AntIdle, but a scared idle is
        // kept.
        IntroVideoPlayerController.IntroWasShowed = true;
        Player.idleAnimSprite = "AntBored";
        Player.MoveToPoint(new Vector3(30, 0));
        CustomEventManager.OnPause.Invoke();
        Assert.False(Player.IsMovingAlongPath());
        Assert.Equal("AntIdle", Player.idleAnimSprite);
        Player.idleAnimSprite = "AntScared";
        CustomEventManager.OnPause.Invoke();
        Assert.Equal("AntScared", Player.idleAnimSprite);
    }

    [Fact]
    public void IdleFlourishesPlayEachOnceAndAClickCancels()
    {
        // Each flourish plays only once, so the second NextRandom(0) picks scratch because yawn
        // was used. During a flourish the idle sprite is empty.
        Host.NextRandom(0);
        Host.Run(5.05f);
        Assert.Equal("AntYawn_D", Find<AudioSource>("IdleSound").clip.name);
        Host.Run(0.1f);
        Assert.True(Animator.GetCurrentAnimatorStateInfo(0).IsName("AntYawn_D") && Player.idleAnimSprite == "");
        Host.Run(2);
        Assert.Equal("AntIdle", Player.idleAnimSprite);
        Host.NextRandom(0);
        Host.Run(5.1f);
        Assert.Equal("AntScratch_D", Find<AudioSource>("IdleSound").clip.name);
        Host.Run(0.1f);
        // A click cancels a running flourish: the idle sprite returns and its sound stops.
        Host.Click(Vector3.zero);
        Host.Step();
        Assert.True(Player.idleAnimSprite == "AntIdle" && !Find<AudioSource>("IdleSound").isPlaying);
    }

    [Fact]
    public void ReactionSoundsRepeatOnlyOnIdleAndStopWhileWalking()
    {
        var audio = Find<AudioSource>("ReactionSound");
        var sprite = Find<SpriteRenderer>("Sprite");
        // Over the talk frame the reaction plays once, and a second request is refused. Once the
        // frame is idle it plays again, and walking stops it.
        sprite.sprite = new Sprite("AntTalk_000");
        Host.Step();
        Ant.SendMessage("PlayAudioAntSuka");
        Assert.True(audio.isPlaying && audio.clip.name == "AntSuka");
        audio.Stop();
        Host.Step();
        Ant.SendMessage("PlayAudioAntSuka");
        Assert.False(audio.isPlaying);
        sprite.sprite = new Sprite("AntIdle_D_000");
        Host.Step();
        Ant.SendMessage("PlayAudioAntSuka");
        Assert.True(audio.isPlaying);
        Player.MoveToPoint(new Vector3(5, 0));
        Host.Step();
        Assert.False(audio.isPlaying);
    }

    [Fact]
    public void SceneSoundsAndSpritesFollowTheirFrames()
    {
        var sleeping = Find<SpriteRenderer>("SleepingAnt");
        var snore = Find<AudioSource>("Snore");
        Host.Step();
        Assert.True(Find<Hotspot>("SleepingAnt").invButtons[0].isDisabled);
        Assert.False(snore.isPlaying);
        // Frame 210 of the sleeping ant starts the snore and enables the hotspot's first inventory
        // button. The snore lasts under 0.5 s.
        sleeping.sprite = new Sprite("FatAnt_210");
        Host.Run(0.05f);
        Assert.True(snore.isPlaying && !Find<Hotspot>("SleepingAnt").invButtons[0].isDisabled);
        Host.Run(0.5f);
        Assert.False(snore.isPlaying);
        var sleepingAnt = sleeping.gameObject;
        // Disabling and then toggling leaves the snore at 0.9, and that volume survives a save and
        // restart.
        sleepingAnt.SendMessage("DisableVolume");
        sleepingAnt.SendMessage("ChangeVolumeState");
        Assert.Equal(0.9f, snore.volume);
        AutoSave.SaveGame();
        Scenes.Start(restart: true);
        Load("2_LOCATION");
        Host.Step();
        Assert.Equal(0.9f, Find<AudioSource>("Snore").volume);

        var birds = Find<Sound>("Birds");
        birds.FadeIn(0, true);
        KickStarter.player.MoveToPoint(new Vector3(5, 0));
        Host.Step();
        Assert.False(birds.IsPlaying());

        Find<SpriteRenderer>("Spider").sprite = new Sprite("SpiderDance3_000");
        Find<Animator>("SpiderDrop").clipLengths["DropSpider3"] = 1;
        Host.Step();
        Assert.True(Find<Animator>("SpiderDrop").GetCurrentAnimatorStateInfo(0).IsName("DropSpider3"));

        // AntHotspot copies the ant's rotation, and HintText sorts one above HintContent (4 gives
        // 5).
        Find("Ant").transform.localRotation = new Quaternion(0, 1, 0, 0);
        Host.Step();
        Assert.Equal(new Quaternion(0, 1, 0, 0), Find("AntHotspot").transform.localRotation);
        Find("HintContent").SetActive(true);
        Find<SpriteRenderer>("HintContent").sortingOrder = 4;
        Host.Step();
        Assert.Equal(5, Find<Renderer>("HintText").sortingOrder);
    }
}
