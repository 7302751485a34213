/*
 * Drives whole stage runs through the scripted player that the Play base provides. It then checks
 * loaded scenes, game state, saved data and log lines, and reads private fields through
 * reflection. Each test saves its setup data before StartStage or Launch, because a launch starts
 * from whatever is already saved, such as failure counts or play counts. The later tests check the
 * rules those runs rest on: records, skips, continue rate, interstitial timing, radish states and
 * the girl's climb.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The title, a stage's run and what happens in it.</summary>
public class StageRunTests : Play
{
    /// <summary>
    /// Inside this class, Game names this property, so Game.girl and similar reads hit the live
    /// GameManager; the base class's own Game.Run and Game.Boot calls still bind to the other type.
    /// </summary>
    static GameManager Game => GameManager.Instance;

    [Fact]
    public void FirstLaunchShowsTitleThenOpening()
    {
        Launch();
        Do("wait 1");
        Assert.True(Loaded("Title") && Loaded("Stage"));
        // Six seconds from launch, the title has unloaded and the stage waits in Opening, which is
        // why StartStage waits 6 before pressing start.
        Do("wait 5");
        Assert.False(Loaded("Title"));
        Assert.Equal(GameState.Opening, Game.GameState);
        Assert.Contains("sound: bgm_stage", Lines);
        Assert.Contains("button StartButton", Show());
    }

    [Fact]
    public void StartButtonBeginsRun()
    {
        StartStage(1);
        Assert.Equal(1, GameDataManager.TotalPlayCount);
        Assert.Contains("analytics: StageBegin StageName=Stage001", Lines);
        Assert.Equal(GameState.Main, Game.GameState);
        // A second press of StartButton while already in Main must not count another play, so the
        // total stays at 1.
        Do("press StartButton");
        Assert.Equal(1, GameDataManager.TotalPlayCount);
    }

    [Fact]
    public void TapsClimbAndAttachBlocks()
    {
        StartStage(1);
        // About one second of play has passed, so the timer reads minutes, seconds and three
        // millisecond digits, such as 00'01"123.
        Do("tap", "wait 0.5", "tap", "wait 0.5");
        Assert.True(Game.girl.ClimbHeight > 5);
        Assert.True(Game.progressSlider.value > 0);
        Assert.Matches("^00'01\"\\d{3}$", Game.timeRecordText.text);
        Climb(6);
        Assert.True(RadishManager.Instance.ScrollRadishCount > 0);
        Assert.Contains(RadishManager.Instance.radishSpriteRenderers, r => r.GetComponentInChildren<StageBlock>() != null);
    }

    [Fact]
    public void ReachingTheTopClearsStageAndBeatsRecord()
    {
        // A slow saved record of 999 is there so that any clearing time beats it and gets stored
        // and flagged as new.
        Save("FastestTimeRecord_1", 999f);
        StartStage(1);
        Climb();
        Do("wait 2");
        Assert.True(Loaded("Success"));
        Assert.Equal(StageState.Cleared, DataManager.Load<StageState>("StageState_Numbering1"));
        // The stored clear index is zero-based, so stage 1 reads back as 0.
        Assert.Equal(0, LocalCacheManager.Load<int>(Const.StageClearIndexTag));
        Assert.InRange(Game.TimeRecord - DataManager.Load<float>("FastestTimeRecord_1"), 0, 0.02f);
        Assert.Contains("text TimeRecordText: 1本目 " + Game.TimeRecord.ToTimeString(), Show());
        Assert.True(Find<Transform>("NewRecord").gameObject.activeSelf);
    }

    [Fact]
    public void FallingFailsAndMarksPlaceOnNextRun()
    {
        StartStage(1);
        // One tap and then no more taps for five seconds lets her fall, which fails the run.
        Do("tap", "wait 5");
        Assert.True(Loaded("Failed"));
        Assert.Contains("analytics: StageEnd StageName=Stage001 State=FailedFall", Lines);
        Assert.Equal(1, DataManager.Load<int>("FailedCount_1"));
        var place = DataManager.Load<float>("PreviousDeadPlace_1");
        Assert.InRange(place, 0.05f, 0.5f);
        Do("press RetryButton", "wait 3");
        Assert.Contains("slider PreviousDeadPlaceSlider: " + place.ToString("F2"), Show());
        // The dead-place line sits at the saved fraction times 38, shifted by the gap between
        // ClimbHeight and her world y. For example, a place of 0.2 gives 7.6 minus that gap; the
        // check uses two decimals.
        Assert.Equal(place * 38 - (Game.girl.ClimbHeight - Game.girl.transform.position.y), Game.previousDeadPlaceLine.position.y, 2);
    }

    [Fact]
    public void ObstacleEndsRunWhenNoContinue()
    {
        StartStage(5);
        // With no video prepared, no continue can be offered, so hitting an obstacle ends the run
        // directly.
        AdfurikunMovieRewardUtility.IsPrepared = false;
        Climb();
        Do("wait 1");
        Assert.Contains("analytics: StageEnd StageName=Stage005 State=FailedObstacle", Lines);
        Assert.Equal(GirlState.Dead, Game.girl.GirlState);
        Assert.True(Loaded("Failed"));
    }

    [Fact]
    public void GorillaCatchesGirl()
    {
        StartStage(6);
        AdfurikunMovieRewardUtility.IsPrepared = false;
        Climb(8);
        Do("wait 2.2");
        var gorilla = Object.FindObjectOfType<Gorilla>();
        Assert.True(RadishManager.Instance.gorillaIconImage.enabled);
        // The gorilla is moved two units below her to force the catch rather than waiting for it
        // to close in.
        gorilla.transform.position = Game.girl.transform.position + new Vector3(0, -2, 0);
        Do("wait 1");
        Assert.Contains("analytics: StageEnd StageName=Stage006 State=FailedGorilla", Lines);
        Assert.True(Loaded("Failed"));
    }

    [Fact]
    public void ContinueWithVideoGoesOnWithoutTimer()
    {
        // Seven saved failures raise the continue rate enough that the Continue scene is offered
        // when she hits an obstacle.
        Save("FailedCount_5", 7);
        StartStage(5);
        Climb();
        Assert.True(Loaded("Continue"));
        Do("press ContinueButton", "wait 1");
        Assert.Contains("ad: rewarded video plays", Lines);
        Assert.False(Loaded("Continue"));
        Assert.Equal(GameState.Main, Game.GameState);
        Assert.Equal("--'--\"---", Game.timeRecordText.text);
        // After a continue, no root obstacle is left within two units of her height, so she is not
        // hit again at once.
        Assert.DoesNotContain(Engine.LiveObjects(), o => o.GetComponent<FibrousRootParent>() != null
            && Mathf.Abs(o.transform.position.y - Game.girl.transform.position.y) < 2);
        Climb();
        Do("wait 2");
        Assert.Contains("analytics: StageEnd StageName=Stage005 State=Cleared", Lines);
        Assert.False(DataManager.Exists("FastestTimeRecord_5"));
    }

    [Fact]
    public void DecliningContinueFailsRun()
    {
        Save("FailedCount_5", 7);
        StartStage(5);
        Climb();
        // The video fails to play, yet time must not stay frozen; the player can still give up,
        // which ends the run as a failed continue.
        AdfurikunMovieRewardUtility.FailsToPlay = true;
        Do("press ContinueButton", "wait 0.5");
        Assert.Equal(1f, Time.timeScale);
        Do("press GiveUpButton", "wait 1");
        Assert.Contains("analytics: StageEnd StageName=Stage005 State=FailedContinueObstacle", Lines);
        Assert.True(Loaded("Failed") && !Loaded("Continue"));
    }

    [Fact]
    public void PauseStopsTimeAndTapResumes()
    {
        StartStage(1);
        // Escape pauses the run; a tap resumes it, and the "pause" command pauses again with
        // timeScale at 0.
        Do("tap", "key escape");
        Assert.Contains("text PauseText: PAUSE", Show());
        var time = Game.timeRecordText.text;
        Do("wait 1");
        Assert.Equal(time, Game.timeRecordText.text);
        Do("tap", "wait 0.5");
        Assert.Equal(GameState.Main, Game.GameState);
        Assert.NotEqual(time, Game.timeRecordText.text);
        Do("pause");
        Assert.Equal(GameState.Pause, Game.GameState);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void BackKeyInOpeningGoesToMap()
    {
        Launch();
        // Back during Opening leaves for the stage map and unloads the stage.
        Do("wait 6", "key escape", "wait 2");
        Assert.True(Loaded("StageSelect"));
        Assert.False(Loaded("Stage"));
    }

    /// <summary>Each item's effect shows while she climbs past it, and is gone at the top.</summary>
    [Theory]
    [InlineData(2, "tilt,wave")]
    [InlineData(4, "confusion,sunglasses")]
    [InlineData(5, "fat")]
    [InlineData(6, "slip")]
    public void ItemsStartEffectsThatEnd(int stage, string effectNames)
    {
        // Each probe reports whether one effect is visible now; all of them are sampled after
        // every tap.
        var effects = effectNames.Split(',');
        var probes = new Dictionary<string, System.Func<bool>>
        {
            { "tilt", () => Mathf.Abs(Camera.main.transform.up.x) > 0.2f },
            { "wave", () => Camera.main.GetComponent<CameraFilterPack_Distortion_Wave_Horizontal>().enabled },
            { "confusion", () => Camera.main.GetComponent<CameraFilterPack_Distortion_Dream2>().enabled },
            { "sunglasses", () => Game.girl.GirlAnimation.sunglasses.activeSelf },
            { "fat", () => Game.girl.GirlAnimation.Fat },
            { "slip", () => Find<Slip>("Slip").effectAnimation.gameObject.activeSelf },
        };
        StartStage(stage);
        var seen = new HashSet<string>();
        for (var i = 0; i < 80 && Game.GameState == GameState.Main; i++)
        {
            Do("tap", "wait 0.3");
            seen.UnionWith(probes.Where(p => p.Value()).Select(p => p.Key));
        }
        Do("wait 2");
        // Ordering the seen set by its index in the expected list makes the check exact: every
        // expected effect was seen, and no other effect was.
        Assert.Equal(effects, seen.OrderBy(e => System.Array.IndexOf(effects, e)));
        // Each effect comes from one pickup, so the pickup sound plays once per expected effect,
        // for example twice on stage 2.
        Assert.Equal(effects.Length, Lines.Count(l => l == "sound: se_ojyamaGet"));
        // Two seconds after the top is reached, every effect has ended.
        Assert.DoesNotContain(probes, p => p.Value());
    }

    [Fact]
    public void AilmentBlocksChangeClimbInsideOnly()
    {
        StartStage(3);
        var girl = Game.girl;
        // The private power function is read on every step; while she is inside an ailment block
        // it maps a power of 10 to 5.
        var getPower = typeof(Girl).GetField("getPowerFunc", BindingFlags.Instance | BindingFlags.NonPublic);
        var powers = new HashSet<float>();
        var rough = false;
        for (var i = 0; i < 80 && Game.GameState == GameState.Main; i++)
        {
            Do("tap", "wait 0.3");
            powers.Add(girl.power);
            rough |= ((System.Func<float, int, float>)getPower.GetValue(girl))(10, 0) == 5;
        }
        Assert.Contains(5f, powers);
        Assert.True(rough);
        // Once the run is over, both the power and the function are back to normal.
        Assert.Equal(10f, girl.power);
        Assert.Equal(10f, ((System.Func<float, int, float>)getPower.GetValue(girl))(10, 0));
    }

    [Fact]
    public void SparrowsFlyAndGorillaClimbs()
    {
        StartStage(7);
        var xs = new List<float>();
        var gorillaClimbed = false;
        for (var i = 0; i < 80 && Game.GameState == GameState.Main; i++)
        {
            Do("tap", "wait 0.3");
            var sparrow = Object.FindObjectOfType<Sparrow>();
            if (sparrow != null) xs.Add(sparrow.transform.position.x);
            var gorilla = Object.FindObjectOfType<Gorilla>();
            gorillaClimbed |= gorilla != null && gorilla.animator.GetBool("Climb");
        }
        // Sparrow x shrinks between the first and last sample, so it flies toward negative x.
        Assert.True(xs.Count > 1 && xs.First() > xs.Last());
        Assert.True(gorillaClimbed);
        Assert.Empty(Engine.Errors);
    }

    // ---- The rules the runs rest on ----

    [Fact]
    public void StageDataClearSkipAndRecordRules()
    {
        Launch();
        var stages = GameDataManager.GameData.stages;
        var first = stages[0];
        // A time of 50 is not taken as a record, 40 is, 45 is slower than 40, and a continued run
        // never counts even at 10, so 40 stays.
        Assert.False(first.UpdateTimeRecord(false, 50));
        Assert.True(first.UpdateTimeRecord(false, 40));
        Assert.False(first.UpdateTimeRecord(false, 45));
        Assert.False(first.UpdateTimeRecord(true, 10));
        Assert.Equal(40f, first.FastestTimeRecord);

        // The dead place keeps the higher of the saved fractions, so 0.2 does not replace 0.4.
        first.SavePreviousDeadPlaceLerp(0.4f);
        first.SavePreviousDeadPlaceLerp(0.2f);
        Assert.Equal(0.4f, DataManager.Load<float>("PreviousDeadPlace_1"));
        first.AddFailedCount();
        first.AddFailedCount();
        Assert.False(first.IsSkippable);
        first.AddFailedCount();
        // A third failure makes the stage skippable and enables tips.
        Assert.True(first.IsSkippable && first.IsEnabledTips);

        first.StageSkip();
        Assert.Equal(StageState.Skipped, first.StageState);
        Assert.False(first.IsCleared || first.IsSkippable);
        // Skipping opens the next stage, giving two viewed stages; clearing afterwards turns the
        // skip into a clear and deletes the dead place.
        Assert.Equal(2, GameDataManager.GameData.ViewedStageCount);
        first.StageClear(true);
        Assert.True(first.IsCleared);
        Assert.False(DataManager.Exists("PreviousDeadPlace_1"));
        Assert.Equal(stages[1], GameDataManager.FirstViewStageData());

        // The last stage never becomes skippable, even after three failures.
        var last = stages.Last();
        for (var i = 0; i < 3; i++) last.AddFailedCount();
        Assert.False(last.IsSkippable);
    }

    [Fact]
    public void ContinueRateGrowsWithHeightAndFailures()
    {
        StartStage(1);
        var rate = typeof(GameManager).GetProperty("continueRate", BindingFlags.Instance | BindingFlags.NonPublic);
        Game.girl.transform.SetPositionY(53);
        // Continue rate rises with the girl's height, and seven saved failures add 0.56 on top of
        // it.
        var high = (float)rate.GetValue(Game);
        Save("FailedCount_1", 7);
        Assert.Equal(high + 0.56f, (float)rate.GetValue(Game), 3);
        Game.girl.transform.SetPositionY(10);
        Assert.True((float)rate.GetValue(Game) < high);
    }

    /// <summary>An interstitial at the counted plays, never within 20 s of the last one.</summary>
    [Theory]
    [InlineData(5, 20, true)]
    [InlineData(14, 20, true)]
    [InlineData(6, 20, false)]
    [InlineData(5, 1, false)]
    public void InterstitialAtCountedPlays(int playCount, int secondsOnMap, bool shown)
    {
        // The play count must be saved before launch, because the launch reads it when it decides
        // on the interstitial.
        Save(Const.TotalPlayCountTag, playCount);
        Launch();
        // The route goes from the title to the map, spends the given seconds there, then opens
        // stage 1; one second on the map is too soon after the last interstitial.
        Do("wait 6", "key escape", "wait " + secondsOnMap, "press Stage1", "wait 2");
        Assert.True(Loaded("Stage"));
        Assert.Equal(shown, Lines.Any(l => l.StartsWith("ad: interstitial shown")));
    }

    [Fact]
    public void RadishTurnsGreenThenTopAndWrapsWithBlocks()
    {
        StartStage(2);
        var state = typeof(RadishManager).GetField("state", BindingFlags.Instance | BindingFlags.NonPublic);
        var states = new List<RadishState>();
        var radish = RadishManager.Instance;
        for (var i = 0; i < 80 && Game.GameState == GameState.Main; i++)
        {
            Do("tap", "wait 0.3");
            var s = (RadishState)state.GetValue(radish);
            // A state is recorded only when it differs from the last one recorded, which gives the
            // sequence of changes.
            if (states.LastOrDefault() != s || states.Count == 0) states.Add(s);
            // Each radish sprite carries at most one StageBlock child at any moment.
            Assert.All(radish.radishSpriteRenderers, r => Assert.True(r.transform.Cast<Transform>().Count(t => t.GetComponent<StageBlock>() != null) <= 1));
        }
        // The goal comes as the top radish nears; the goal ending scrolls on until it stops.
        Assert.Equal(new[] { RadishState.White, RadishState.Green, RadishState.End }, states.Where(s => s != RadishState.ChangeGreen && s != RadishState.ChangeEnd));
        Do("wait 2");
        Assert.Equal(RadishState.NonScrollable, (RadishState)state.GetValue(radish));
        // Once scrolling stops, exactly four radishes have scrolled.
        Assert.Equal(4, radish.ScrollRadishCount);
    }

    [Fact]
    public void GirlClimbClingsThenTiresAndTakesPowerFunction()
    {
        StartStage(1);
        var girl = Game.girl;
        Do("tap", "wait 2.2");
        var top = girl.ClimbHeight;
        // One tap lifts her to about 7, which is 10 minus 3, within half a unit.
        Assert.InRange(top, 10f - 3 - 0.5f, 10f - 3 + 0.5f);
        Do("wait 0.5");
        // She clings at that height for a while and then slips down.
        Assert.Equal(top, girl.ClimbHeight, 3);
        Do("wait 0.7");
        Assert.True(girl.ClimbHeight < top);
        var low = girl.ClimbHeight;
        Do("tap", "wait 1.3");
        // A second tap gains about 36 / 9.81, roughly 3.67, within half a unit.
        Assert.InRange(girl.ClimbHeight - low, 36 / 9.81f - 0.5f, 36 / 9.81f + 0.5f);
        // A power function that returns 0 makes taps give no lift, so her height no longer rises.
        girl.ChangeGetPowerFunc((power, count) => 0);
        Do("wait 1", "tap", "wait 0.2");
        var before = girl.ClimbHeight;
        Do("wait 0.2");
        Assert.True(girl.ClimbHeight <= before);
    }
}
