/*
 * These tests play the game through scripted player commands (wait, key, press, tap, scroll,
 * answer) and check the printed lines, the Show screen dump, the loaded scenes and the saved
 * values. Each test writes its saved data first, with Save or States, then launches or starts a
 * stage, then acts and asserts. So the order is always seed, start, act, check. The helpers share
 * paths: ToMap and ToMapNow reach the stage map from the opening, Reach and ReachStage climb to
 * Success, and FailFromMap runs a stage until it ends on Failed. Single tests follow one screen
 * from end to end, while theories vary one rule across rows.
 */
using System.IO;
using System.Linq;
using Kayac.Lobi.SDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The map, result screens, dialogs, options, ads and saved progress; then the rules they rest on.</summary>
public class MenuTests : Play
{
    /// <summary>
    /// This waits out six seconds of opening, presses escape, then gives the map two seconds to
    /// load and settle. ToMapNow stops earlier, so it can see the map before the new nodes are
    /// revealed.
    /// </summary>
    static readonly string[] ToMap = { "wait 6", "key escape", "wait 2" };

    /// <summary>
    /// This is stage n's state key. OldStageStatesMigrateOnce checks that the older StageState_n
    /// keys move to it.
    /// </summary>
    static string Tag(int n) => "StageState_Numbering" + n;

    /// <summary>Saves one state a stage from stage 1: C cleared, S skipped, N not cleared.</summary>
    static void States(string states)
    {
        // Character i of the string is stage i + 1, so "CCCS" saves stages 1 to 3 as Cleared and
        // stage 4 as Skipped. Any other letter, such as N, saves NonCleared. Stages past the end
        // of the string get nothing saved.
        for (var i = 0; i < states.Length; i++)
            Save(Tag(i + 1), states[i] == 'C' ? StageState.Cleared : states[i] == 'S' ? StageState.Skipped : StageState.NonCleared);
    }

    /// <summary>The stage numbers whose map node can be pressed.</summary>
    static int[] Open(string[] screen) => Enumerable.Range(1, GameDataManager.GameData.StageCount).Where(n => screen.Contains("button Stage" + n)).ToArray();

    static StageNode Node(int n) => Find<StageNode>("Stage" + n);

    /// <summary>
    /// First throws when no live object has this name, so any caller also checks that the object
    /// exists, whether active or not.
    /// </summary>
    static bool Active(string name) => Engine.LiveObjects().First(o => o.name == name).activeInHierarchy;

    /// <summary>
    /// This polls in 0.1 s steps for at most 100 steps, which is ten seconds of game time. When the
    /// limit runs out it returns quietly, and the caller's later asserts report the failure.
    /// </summary>
    void Until(string scene) { for (var i = 0; i < 100 && !Loaded(scene); i++) Do("wait 0.1"); }

    /// <summary>From the opening, on to the map, stopping on its first frames.</summary>
    void ToMapNow() { Do("wait 6", "key escape"); Until("StageSelect"); Do("wait 0.1"); }

    /// <summary>Climbs to the top, taking the continue if the run offers one; ends on the Success screen.</summary>
    void Reach()
    {
        Climb();
        // The continue exists only if the first climb ends on the Continue scene. After pressing
        // it, a second Climb finishes the run.
        if (Loaded("Continue")) { Do("press ContinueButton", "wait 2"); Climb(); }
        Do("wait 3");
        Assert.True(Loaded("Success"));
    }

    /// <summary>A run of stage n (the stages before it cleared; failures enough for a likely continue past its root) to Success.</summary>
    void ReachStage(int n) { Save("FailedCount_" + n, 7); StartStage(n); Reach(); }

    /// <summary>Starts a run of stage n from the map and lets it fall.</summary>
    void FailFromMap(int n)
    {
        Do(ToMap);
        // Pressing the node opens the stage's start screen and StartButton begins the run. One tap
        // and five seconds of waiting then end the run on Failed.
        Do("press Stage" + n, "wait 3", "press StartButton", "tap", "wait 5");
        Assert.True(Loaded("Failed"));
    }

    // ---- The map, the screens and the saves ----

    [Fact]
    public void MapShowsViewedStagesAndOpensOne()
    {
        States("CCCS");
        Launch();
        Do(ToMap);
        var screen = Show();
        // Stages 1 to 4 have saved states, so nodes 1 to 5 can be pressed: the first stage without
        // a state opens too.
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Open(screen));
        Assert.Contains("text stageNumberingText: 五本目", screen);
        // Stage 3 was cleared and shows its clear effect, while skipped stage 4 shows none.
        Assert.True(Node(3).clearEffect.activeSelf);
        Assert.False(Node(4).clearEffect.activeSelf);
        Do("press Stage3", "wait 3");
        // Pressing a node replaces the map with the Stage scene alone, labelled for stage 3.
        Assert.Equal(new[] { "Stage" }, Engine.LoadedScenes);
        Assert.Contains("text StageNumberingText: 三本目", Show());
    }

    [Fact]
    public void ClearAnimatesNodeThenNextAppears()
    {
        StartStage(1);
        Climb();
        Do("wait 3", "press NextButton");
        Until("StageSelect");
        Do("wait 1");
        // One second into the map, only stage 1 is open, with its clear effect already on. Stage 2
        // appears within the next four seconds, together with the se_stageAppear sound.
        Assert.Equal(new[] { 1 }, Open(Show()));
        Assert.True(Node(1).clearEffect.activeSelf);
        Do("wait 4");
        Assert.Equal(new[] { 1, 2 }, Open(Show()));
        Assert.Contains("sound: se_stageAppear", Lines);
        // The last stage is 100, so the map scrolls in 99 equal steps between nodes. That puts
        // 1/99, about 0.0101 and checked to four decimals, on stage 2, the node that just
        // appeared.
        Assert.Equal(1 / 99f, Object.FindObjectOfType<StageSelectManager>().scrollRect.horizontalNormalizedPosition, 4);
    }

    [Fact]
    public void BackOnMapAsksToQuit()
    {
        Launch();
        Do(ToMap);
        // Escape opens the quit dialog, and answering no leaves the map loaded and QuitRequested
        // false.
        Do("key escape", "answer no", "wait 1");
        Assert.Contains("dialog: 大根にしがみつく女子高生: 終了しますか？ [OK / キャンセル]", Lines);
        Assert.True(Loaded("StageSelect") && !Engine.QuitRequested);
        // The second escape gives the same dialog. Answering yes makes "quit" the last printed
        // line.
        Do("wait 1", "key escape", "answer yes");
        Assert.Equal("quit", Lines.Last());
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void OptionsSwitchSoundAndRecordingSavedOnClose()
    {
        Launch();
        Do(ToMap);
        Do("press SettingsButton", "wait 1");
        var screen = Show();
        Assert.True(Loaded("Option"));
        Assert.Contains("button SoundOnButton", screen);
        Assert.Contains("button RecordingOffButton", screen);
        Assert.Contains("text VersionText: " + Application.version, screen);
        Do("press SoundOnButton", "press RecordingOffButton", "wait 1");
        // Neither option is saved while the dialog is open; the values are written only when it
        // closes.
        Assert.False(DataManager.Exists("EnabledSound"));
        Assert.False(DataManager.Exists(Const.LobiRecordingTag));
        Do("press CloseButton", "wait 1");
        Assert.False(Loaded("Option"));
        Assert.False(DataManager.Load("EnabledSound", true));
        Assert.True(DataManager.Load(Const.LobiRecordingTag, false));
        // Only lines printed from here on are checked, so sounds played before the option changed
        // don't count.
        var from = Lines.Count;
        Do("press Stage1", "wait 3", "press StartButton");
        Assert.DoesNotContain(Lines.Skip(from), l => l.StartsWith("sound: "));
        Assert.True(Loaded("VideoRecordingDialog"));
    }

    [Fact]
    public void FailedScreenOffersRetryMapTipsStoreAndVideos()
    {
        Save("FailedCount_1", 2);
        StartStage(1);
        // Two saved failures are enough for the Tips button; the first row of
        // SkipAndTipsAfterFailures shows that one failure is not.
        Do("tap", "wait 5", "press TipsButton", "press DeveloperButton", "press VideosButton");
        Assert.Contains("text TipsText: ヒント", Show());
        Assert.Contains("url: " + Const.DeveloperURL, Lines);
        Assert.Contains(Lines, l => l.StartsWith("analytics: DeveloperStore"));
        Assert.Contains("lobi: video list, category \"1\"", Lines);
        Do("press RetryButton", "wait 2");
        Assert.Equal(new[] { "Stage" }, Engine.LoadedScenes);
        Do("press StartButton", "tap", "wait 5", "press StageSelectButton", "wait 2");
        Assert.Equal(new[] { "StageSelect" }, Engine.LoadedScenes);
    }

    [Fact]
    public void SkipWithVideoSavesSkippedAndShowsNext()
    {
        Save("FailedCount_1", 2);
        StartStage(1);
        Do("tap", "wait 5", "press SkipButton", "wait 0.5");
        Assert.Contains("ad: rewarded video plays", Lines);
        Assert.Contains("analytics: StageEnd StageName=Stage001 State=Skipped", Lines);
        Assert.Equal(StageState.Skipped, DataManager.Load(Tag(1), StageState.NonCleared));
        Assert.True(Loaded("StageSelect"));
        Do("wait 2");
        Assert.Equal(new[] { 1, 2 }, Open(Show()));
    }

    [Fact]
    public void SuccessSharesTextAndImageThenNextGoesToMap()
    {
        StartStage(1);
        Climb();
        Do("wait 3", "press ShareButton");
        // The shared image is checked as a real file at Folder/radish.png.
        var image = Folder + "/radish.png";
        Assert.Contains("share: \"" + Const.ShareText(1) + "\" image " + image, Lines);
        Assert.True(File.Exists(image));
        Do("press NextButton", "wait 2");
        Assert.Equal(new[] { "StageSelect" }, Engine.LoadedScenes);
    }

    [Fact]
    public void ReviewDialogYesOpensStoreAndSavesVersion()
    {
        // Stage 10 is the first stage whose clear leads to the review dialog.
        // ReviewAskedFromStageTenUntilAnswered shows that stage 9 goes straight to the map.
        ReachStage(10);
        Do("press NextButton", "wait 1");
        Assert.True(Loaded("ReviewDialog"));
        Do("press ReviewYesButton", "wait 2");
        Assert.Contains("url: " + Const.ReviewURL, Lines);
        // The current version saved under ReviewDisableTag is what stops later asks in this
        // version.
        Assert.Equal(Application.version, DataManager.Load(Const.ReviewDisableTag, ""));
        Assert.Equal(new[] { "StageSelect" }, Engine.LoadedScenes);
    }

    [Fact]
    public void RecordingCapturesRunAndPostsResultTwoSecondsLater()
    {
        Save(Const.LobiRecordingTag, true);
        StartStage(1);
        Assert.True(Loaded("VideoRecordingDialog"));
        Do("press RecordYesButton", "wait 1");
        Assert.True(LobiRecBridge.IsCapturing());
        // Answering yes starts capture and sends play straight to GameState.Main.
        Assert.Equal(GameState.Main, GameManager.Instance.GameState);
        Do("tap");
        Until("Failed");
        // At the Failed scene nothing has been posted yet. The post comes after a further 2.1 s,
        // once capture has stopped.
        Assert.DoesNotContain(Lines, l => l.StartsWith("lobi: post"));
        Do("wait 2.1");
        Assert.False(LobiRecBridge.IsCapturing());
        Assert.Contains(Lines, l => l.StartsWith("lobi: post video: title \"1本目の大根に挑戦\", description \"登頂失敗…\", score "));
    }

    [Fact]
    public void PromotionCharacterOpensStoreThenStaysAway()
    {
        States("CC");
        Launch();
        Do(ToMap);
        // Two saved states open three stages, which is enough for the promotion character. It
        // appears after three seconds on the map.
        Do("wait 3", "press PromotionCharacter", "wait 1");
        Assert.True(Loaded("AppliStoreDialog"));
        Do("press StoreYesButton", "wait 2");
        Assert.Contains("url: " + Const.StoreOjichuURL, Lines);
        Assert.Equal(Application.version, DataManager.Load(Const.OjimonDisableTag, ""));
        Assert.False(Loaded("AppliStoreDialog"));
    }

    [Fact]
    public void NightBackgroundOnLateStageAndMapSkyFollowsScroll()
    {
        // Eight cleared states make stage 9 the stage the opening shows. There it draws the night
        // sky, and its texts are in white.
        States("CCCCCCCC");
        Launch();
        Do("wait 6");
        var screen = Show();
        Assert.Contains("text StageNumberingText: 九本目 (white)", screen);
        Assert.Contains("text TimeRecordText: 00'00\"000 (white)", screen);
        // The stub's bundle caches each loaded asset, so loading Sky by the same path returns the
        // same object. Assert.Same therefore proves the game used the night sprite.
        var night = new WWW(Const.StreamingAssetsPath + "stagebackground/night").assetBundle.LoadAsset<Sprite>("Sky");
        Assert.Same(night, Find<SpriteRenderer>("Sky").sprite);
        // The map's sky turns to evening past stage 40 and to night past stage 80.
        Do("key escape", "wait 2", "scroll 0.5", "wait 1");
        Assert.Contains("sky: 1.00", Show());
        Do("scroll 1", "wait 1");
        Assert.Contains("sky: 2.00", Show());
        Do("scroll 0", "wait 1.5");
        Assert.Contains("sky: 0.00", Show());
        // Stage 1 is an early stage, so its texts have no white marker.
        Do("press Stage1", "wait 3");
        screen = Show();
        Assert.Contains("text StageNumberingText: 一本目", screen);
        Assert.Contains("text TimeRecordText: 00'00\"000", screen);
    }

    [Fact]
    public void AdsBannerInterstitialAndRectangle()
    {
        // Five saved plays are set before launch for the interstitial check below.
        Save(Const.TotalPlayCountTag, 5);
        Launch();
        Do(ToMap);
        Assert.Contains("ad: banner shown (AdAlignPositionCenter, AdValignPositionBottom)", Lines);
        Do("wait 15", "press Stage1", "wait 3");
        Assert.Contains("ad: banner hidden", Lines);
        // Exactly one interstitial is shown, on the way from the map into stage 1.
        Assert.Single(Lines, l => l.StartsWith("ad: interstitial shown"));
        Do("press StartButton", "tap", "wait 5");
        Assert.Contains(Lines, l => l.StartsWith("ad: rectangle shown at"));
        Do("press StageSelectButton", "wait 2");
        Assert.Contains("ad: rectangle hidden", Lines);
    }

    [Fact]
    public void ProgressComesBackAfterRestart()
    {
        StartStage(1);
        Climb();
        Do("wait 3", "press NextButton", "wait 6", "press Stage2", "wait 3", "press StartButton", "tap", "wait 5");
        // Stage 2's run fails, and sound is then turned off. The saves read below are taken after
        // the pause.
        Do("press StageSelectButton", "wait 2", "press SettingsButton", "wait 1", "press SoundOnButton", "press CloseButton", "wait 1", "pause");
        var record = DataManager.Load<float>("FastestTimeRecord_1");
        var place = DataManager.Load<float>("PreviousDeadPlace_2");
        var time = DataManager.Load(Const.TotalPlayTimeTag, 0f);
        Assert.True(time > 30);
        // The old lines are dropped, so the checks after the relaunch see only the new session.
        Lines.Clear();
        Launch();
        Do("wait 6");
        var screen = Show();
        // The relaunch opens on stage 2, the last viewed stage. Its slider shows the saved death
        // place, and no sound plays because sound stayed off.
        Assert.Contains("text StageNumberingText: 二本目", screen);
        Assert.Contains("slider PreviousDeadPlaceSlider: " + place.ToString("F2"), screen);
        Assert.DoesNotContain(Lines, l => l.StartsWith("sound: "));
        Do("key escape", "wait 2", "press Stage1", "wait 3");
        Assert.Contains("text FastestTimeRecordText: 记录  " + record.ToTimeString(), Show());
        Do("press StartButton");
        // Three plays have been counted: the stage 1 clear, the stage 2 failure and this start.
        Assert.Equal(3, GameDataManager.TotalPlayCount);
        Assert.Equal(1, DataManager.Load("FailedCount_2", 0));
        // Play time keeps growing from the saved value, so more than ten further seconds of play
        // are added.
        Assert.True(DataManager.Load(Const.TotalPlayTimeTag, 0f) > time + 10);
    }

    // ---- The rules under them ----

    /// <summary>The map right after a clear or a skip, as GameManager.Goal / StageSkip leave the cache.</summary>
    [Theory]
    [InlineData("CC", 1, false, false, new[] { 1, 2 }, new[] { 1, 2, 3 })]        // stage 2 just cleared
    [InlineData("CC", 0, true, false, new[] { 1, 2, 3 }, new[] { 1, 2, 3 })]      // stage 1 cleared again
    [InlineData("S", 0, false, true, new[] { 1 }, new[] { 1, 2 })]                // stage 1 skipped
    [InlineData("CCC", -1, false, false, new[] { 1, 2, 3, 4 }, new[] { 1, 2, 3, 4 })]
    public void MapNodesAfterClearOrSkip(string states, int index, bool again, bool skip, int[] atOnce, int[] after)
    {
        States(states);
        Launch();
        // index is the zero-based stage index, so 1 is stage 2, and -1 seeds no cache at all. In
        // the first row, "CC" with index 1 opens nodes 1 and 2 at once and adds 3 with a sound. In
        // the last row nothing changes and no sound plays.
        if (index >= 0) LocalCacheManager.Save(skip ? Const.StageSkipIndexTag : Const.StageClearIndexTag, index);
        if (again) LocalCacheManager.Save(Const.StageClearOverrideFlagTag, true);
        ToMapNow();
        Assert.Equal(atOnce, Open(Show()));
        Do("wait 5");
        Assert.Equal(after, Open(Show()));
        Assert.Equal(after.Length > atOnce.Length, Lines.Contains("sound: se_stageAppear"));
        // The node of the stage just handled shows its clear effect after a clear, but not after a
        // skip.
        if (index >= 0) Assert.Equal(!skip, Node(index + 1).clearEffect.activeSelf);
        Assert.False(Active("Overrap"));
    }

    [Theory]
    [InlineData("", 1, 1, true, false, false)]
    [InlineData("", 1, 2, false, false, true)]             // no video ready
    [InlineData("C", 1, 5, true, false, true)]             // already cleared
    [InlineData(null, 100, 2, true, false, true)]  // the last stage, the ones before it cleared
    public void SkipAndTipsAfterFailures(string states, int stage, int failures, bool video, bool skip, bool tips)
    {
        // Null means every stage before this one is cleared: for stage 100 that is 99 Cs.
        States(states ?? new string('C', stage - 1));
        Save("FailedCount_" + stage, failures);
        Launch();
        AdfurikunMovieRewardUtility.IsPrepared = video;
        FailFromMap(stage);
        var screen = Show();
        Assert.Equal(skip, screen.Contains("button SkipButton"));
        Assert.Equal(tips, screen.Contains("button TipsButton"));
    }

    [Theory]
    [InlineData(9, null, false)]
    [InlineData(10, "1.0", false)]   // asked in this version
    public void ReviewAskedFromStageTenUntilAnswered(int stage, string saved, bool asked)
    {
        // "1.0" equals the stub's Application.version, so the review counts as already answered in
        // this version.
        if (saved != null) Save(Const.ReviewDisableTag, saved);
        ReachStage(stage);
        Do("press NextButton", "wait 1");
        Assert.Equal(asked, Loaded("ReviewDialog"));
        Assert.Equal(!asked, Loaded("StageSelect"));
    }

    [Fact]
    public void ReviewBackKeyDeclinesAndSaves()
    {
        ReachStage(10);
        Do("press NextButton", "wait 1", "key escape", "wait 2");
        Assert.Contains("analytics: Review StageName=Stage010 Transition=False", Lines);
        Assert.DoesNotContain(Lines, l => l.StartsWith("url: "));
        Assert.Equal(Application.version, DataManager.Load(Const.ReviewDisableTag, ""));
        Assert.Equal(new[] { "StageSelect" }, Engine.LoadedScenes);
    }

    [Theory]
    [InlineData("C", false, false)]
    [InlineData("CS", false, true)]
    [InlineData("CC", true, false)]
    public void PromotionFromThreeViewedStagesUntilAnswered(string states, bool answered, bool shows)
    {
        States(states);
        if (answered) Save(Const.OjimonDisableTag, Application.version);
        Launch();
        Do(ToMap);
        // Right after reaching the map the character is never there; it can only appear after
        // three seconds.
        Assert.DoesNotContain("button PromotionCharacter", Show());
        Do("wait 3");
        Assert.Equal(shows, Show().Contains("button PromotionCharacter"));
    }

    [Fact]
    public void StoreDialogBackKeyDeclinesAndSaves()
    {
        States("CC");
        Launch();
        Do(ToMap);
        Do("wait 3", "press PromotionCharacter", "wait 1", "key escape", "wait 2");
        Assert.Contains("analytics: AppliStore AppliName=Ojichu Transition=False", Lines);
        Assert.DoesNotContain(Lines, l => l.StartsWith("url: "));
        Assert.True(DataManager.Exists(Const.OjimonDisableTag));
        Assert.False(Loaded("AppliStoreDialog"));
    }

    [Theory]
    [InlineData(true, false, true)]
    [InlineData(false, false, false)]   // no play count: a new save, nothing old to read
    [InlineData(true, true, false)]     // migrated before
    public void OldStageStatesMigrateOnce(bool playCount, bool migrated, bool moves)
    {
        Save("StageState_1", StageState.Cleared);
        Save("StageState_2", StageState.Skipped);
        Save("StageState_100", StageState.Cleared);
        if (playCount) Save(Const.TotalPlayCountTag, 3);
        if (migrated) Save("DataMigrated", "0.9");
        Launch();
        // DataMigrated exists after launch in every row, whether or not anything moved.
        Assert.True(DataManager.Exists("DataMigrated"));
        // With a play count and no DataMigrated, stages 1 and 2 move to the numbering keys. A new
        // save, or one already migrated, keeps the default NonCleared.
        Assert.Equal(moves ? StageState.Cleared : StageState.NonCleared, DataManager.Load(Tag(1), StageState.NonCleared));
        Assert.Equal(moves ? StageState.Skipped : StageState.NonCleared, DataManager.Load(Tag(2), StageState.NonCleared));
        Do(ToMap);
        // The last stage's cleared state counts as one more viewed stage.
        Assert.Equal(moves ? new[] { 1, 2, 3, 4 } : new[] { 1 }, Open(Show()));
        // No row may log an error, whether the migration runs or is passed over.
        Assert.Empty(Engine.Errors);
    }

    [Theory]
    [InlineData("", new int[0])]
    [InlineData("CCCC", new[] { 1 })]
    [InlineData("CCCS", new int[0])]          // skipped is not cleared
    [InlineData("NNNNCCCC", new[] { 2 })]
    [InlineData("CCCCCCCCCCCC", new[] { 1, 2, 3 })]
    public void TrophyForEachFullyClearedRange(string states, int[] trophies)
    {
        // In these rows, "CCCC" (stages 1 to 4) earns trophy 1 and "NNNNCCCC" (stages 5 to 8 only)
        // earns trophy 2. Twelve clears earn all three trophies, and one skipped stage in the
        // first four earns none.
        States(states);
        Launch();
        Do(ToMap);
        Assert.Equal(trophies, new[] { 1, 2, 3 }.Where(i => Active("Trophy" + i)).ToArray());
        // The trophy sheet is active exactly when at least one trophy is.
        Assert.Equal(trophies.Length > 0, Active("TrophySheet"));
    }
}
