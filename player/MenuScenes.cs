// The player's menu scenes: the stage-select map, the result screens, the options and the dialogs,
// built in code with the objects and inspector values their scripts use.
using UnityEngine;
using UnityEngine.UI;

static class MenuScenes
{
    /// <summary>
    /// Pairs each scene name with the method that builds that scene's objects, so loading a scene
    /// by name runs its builder.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("StageSelect", StageSelect);
        Engine.RegisterScene("Failed", Failed);
        Engine.RegisterScene("Success", Success);
        Engine.RegisterScene("Continue", Continue);
        Engine.RegisterScene("Option", Option);
        Engine.RegisterScene("ReviewDialog", ReviewDialog);
        Engine.RegisterScene("VideoRecordingDialog", VideoRecordingDialog);
        Engine.RegisterScene("AppliStoreDialog", AppliStoreDialog);
    }

    /// <summary>
    /// Each call makes a separate root object that carries only a SceneChanger. Every scene that
    /// needs one gets its own, and hands that same reference to whichever nodes or managers it
    /// wires.
    /// </summary>
    static SceneChanger Changer() => Build.Obj("SceneChanger", null, typeof(SceneChanger)).GetComponent<SceneChanger>();

    /// <summary>
    /// A bare RectTransform child with no graphic, used as a container (Content, Grounds, PrWindow)
    /// or as a transform that a manager reads (Rectangle).
    /// </summary>
    static RectTransform Rect(string name, Transform parent) => (RectTransform)Build.Obj(name, parent, typeof(RectTransform)).transform;

    /// <summary>
    /// Builds in this order: the background, the scroll view, the node prototype, the trophies and
    /// the buttons, with the manager last. Buttons that call the manager are created before it
    /// exists.
    /// </summary>
    static void StageSelect()
    {
        // Fades in as it opens and fades out on "FadeOut". Its FadeEventReceiver is shared by the
        // node prototype and the manager.
        var canvas = Build.Canvas("StageSelectCanvas", true, "FadeOut");
        var t = canvas.transform;
        var fade = canvas.GetComponent<FadeEventReceiver>();
        var changer = Changer();
        // Declared null here so the button lambdas below can capture the variable. They read m
        // only when clicked, and by then it holds the manager created at the end of this method.
        StageSelectManager m = null;

        // The sky and the far hills behind the map follow its scroll.
        var sky = Build.Obj("Sky", t, typeof(RectTransform), typeof(BackgroundChanger)).GetComponent<BackgroundChanger>();
        // Program's Show reads the sky value from the Image on the sky's first child, so SkyImage
        // must stay Sky's child at index 0.
        Build.Image(sky.transform, "SkyImage");
        var hills = Build.Obj("Hills", t, typeof(RectTransform), typeof(ScrollBackground), typeof(BackgroundReplicator)).GetComponent<ScrollBackground>();
        hills.scale = 0.5f;
        Build.Image(hills.transform, "Hill");

        // The map: its shaker, scroll list and stage-node prototype (inactive; InfiniteScroll copies it).
        var view = Build.Obj("ScrollView", t, typeof(RectTransform), typeof(ScrollRect), typeof(TransformShaker), typeof(InfiniteScroll));
        ((RectTransform)view.transform).sizeDelta = new Vector2(1080, 1920);
        // One ScrollRect is shared by the sky, the hills, every node, the infinite scroll and the
        // manager. Its content is assigned before any of them is given the rect.
        var scroll = view.GetComponent<ScrollRect>();
        scroll.content = Rect("Content", view.transform);
        sky.scrollRect = hills.scrollRect = scroll;
        var grounds = Rect("Grounds", scroll.content);
        // Three ground images along x at 0, 640 and 1280 (i × 640), all at y 0. The manager
        // receives their parent as grounds.
        for (var i = 0; i < 3; i++) Build.Image(grounds, "Ground").gameObject.At(i * 640, 0);

        // Fields are filled on this hidden prototype, so every copy made from it carries the same
        // changer, fade receiver, scroll rect and button wiring.
        var node = Build.Obj("StageNode", scroll.content, typeof(RectTransform), typeof(Animator), typeof(StageNode), typeof(Button)).Hidden();
        var n = node.GetComponent<StageNode>();
        var p = node.transform;
        n.sceneChanger = changer;
        n.fadeEventReceiver = fade;
        n.scrollRect = scroll;
        n.button = node.GetComponent<Button>();
        n.radishRoot = Build.Image(p, "radishRoot");
        n.radishBody = Build.Image(p, "radishBody");
        n.radishCenter = Build.Image(p, "radishCenter");
        n.radishHead = Build.Image(p, "radishHead");
        n.radishLeaf = Build.Image(p, "radishLeaf");
        // An empty marker 30 units above the node's origin.
        n.radishTop = (RectTransform)Build.Obj("radishTop", p, typeof(RectTransform)).At(0, 30).transform;
        n.stageNumberingText = Build.Text(p, "stageNumberingText");
        n.stageNumberingText.gameObject.AddComponent<AnimateHierarchyOrder>();
        // Both clear effects start inactive.
        n.clearEffect = Build.Obj("clearEffect", p).Hidden();
        n.perfectClearEffect = Build.Obj("perfectClearEffect", p).Hidden();
        var infinite = view.GetComponent<InfiniteScroll>();
        infinite.scrollRect = scroll;
        infinite.itemPrototype = node;

        var trophies = Build.Obj("Trophies", scroll.content, typeof(RectTransform), typeof(TrophyManager)).GetComponent<TrophyManager>();
        trophies.sheet = Build.Image(trophies.transform, "TrophySheet").gameObject.Hidden();
        // Only slots 4, 8 and 12 of the trophies array are filled: i = 1, 2, 3 gives Trophy1 at 4,
        // Trophy2 at 8 and Trophy3 at 12. Each starts hidden, and any other slots are left as they
        // are.
        for (var i = 1; i <= 3; i++) trophies.trophies[i * 4] = Build.Image(trophies.transform, "Trophy" + i).gameObject.Hidden();

        // Starts inactive and is handed to the manager as canvasOverrap.
        var overrap = Build.Obj("Overrap", t, typeof(RectTransform)).Hidden();
        // The character's Animator has a single half-second clip on the trigger "End" that fires
        // no event.
        var ojimon = Build.Button(t, "PromotionCharacter", () => m.OpenAppliStoreDialog()).gameObject.AddComponent<Animator>();
        ojimon.AddClip("End", 0.5f, "");
        Build.Button(t, "SettingsButton", () => m.OpenSettings());

        // Made last, so the scroll list has laid out its nodes when the manager's Start scrolls.
        m = Build.Obj("StageSelectManager", null, typeof(StageSelectManager)).GetComponent<StageSelectManager>();
        m.ojimonAnimator = ojimon;
        m.fadeEventReceiver = fade;
        m.infiniteScroll = infinite;
        m.scrollRect = scroll;
        m.shaker = view.GetComponent<TransformShaker>();
        m.canvasOverrap = overrap;
        m.grounds = grounds;
    }

    /// <summary>
    /// No fade-in; it fades out on "FadeOut". The manager is added to the canvas itself rather than
    /// to a separate object.
    /// </summary>
    static void Failed()
    {
        var canvas = Build.Canvas("FailedCanvas", false, "FadeOut");
        var t = canvas.transform;
        var m = canvas.gameObject.AddComponent<FailedManager>();
        m.sceneChanger = Changer();
        m.fadeEventReceiver = canvas.GetComponent<FadeEventReceiver>();
        m.canvasCamera = Build.Obj("CanvasCamera", null, typeof(Camera)).GetComponent<Camera>();
        m.rectangleTransform = Rect("Rectangle", t);
        // Both answers tell the manager first, then start the fade-out that ends with EndFadeOut.
        Build.Button(t, "RetryButton", () => { m.OnRetry(); canvas.SetTrigger("FadeOut"); });
        Build.Button(t, "StageSelectButton", () => { m.OnStageSelect(); canvas.SetTrigger("FadeOut"); });
        // The skip button calls OpenSkip and then OnSkip, in that order. It starts no fade here.
        m.skipButton = Build.Button(t, "SkipButton", () => { m.OpenSkip(); m.OnSkip(); });
        // The panel starts hidden, and its button only makes it active.
        var tips = Build.Obj("TipsPanel", t, typeof(RectTransform)).Hidden();
        Build.Text(tips.transform, "TipsText", "ヒント");
        m.tipsButton = Build.Button(t, "TipsButton", () => tips.SetActive(true));
        Build.Button(t, "DeveloperButton", m.OpenDeveloperStore);
        Build.Button(t, "VideosButton", m.OpenLobiVideos);
    }

    static void Success()
    {
        // It fades out on "Close". The manager gets the canvas animator so it can set that trigger
        // itself, since the Next button here sets no trigger.
        var canvas = Build.Canvas("SuccessCanvas", false, "Close");
        var t = canvas.transform;
        var m = canvas.gameObject.AddComponent<SuccessManager>();
        m.sceneChanger = Changer();
        m.fadeEventReceiver = canvas.GetComponent<FadeEventReceiver>();
        m.canvasAnimator = canvas;
        m.timeRecordText = Build.Text(t, "TimeRecordText");
        // Starts hidden and is handed to the manager as updateTimeRecord.
        m.updateTimeRecord = Build.Text(t, "NewRecord", "新記録").gameObject.Hidden();
        // Holds the native ad texts and image as its children.
        m.prWindow = Rect("PrWindow", t);
        m.nativeAdText1 = Build.Text(m.prWindow, "NativeAdText1");
        m.nativeAdText2 = Build.Text(m.prWindow, "NativeAdText2");
        m.nativeAdImage = Build.Image(m.prWindow, "NativeAdImage");
        Build.Button(t, "ShareButton", m.OnShare);
        Build.Button(t, "NextButton", m.ChangeSceneStageSelectOrReview);
    }

    /// <summary>
    /// No canvas animator and no fade: a plain root with ContinueManager, whose two buttons call
    /// the manager directly.
    /// </summary>
    static void Continue()
    {
        var m = Build.Obj("ContinueCanvas", null, typeof(RectTransform), typeof(ContinueManager)).GetComponent<ContinueManager>();
        Build.Button(m.transform, "ContinueButton", m.OnContinue);
        Build.Button(m.transform, "GiveUpButton", m.OnGiveUp);
    }

    /// <summary>
    /// It fades out on "End", which the close button sets directly. The manager also gets the
    /// animator.
    /// </summary>
    static void Option()
    {
        var canvas = Build.Canvas("OptionCanvas", false, "End");
        var t = canvas.transform;
        var m = canvas.gameObject.AddComponent<OptionManager>();
        m.fadeEventReceiver = canvas.GetComponent<FadeEventReceiver>();
        m.canvasAnimator = canvas;
        // Switch returns { on, off }, so index 0 is the On button and index 1 is the Off button.
        var sound = Switch(t, "Sound", m.EnabledSound);
        m.soundButtonOn = sound[0];
        m.soundButtonOff = sound[1];
        m.recordingText = Build.Text(t, "RecordingText", "録画");
        var recording = Switch(t, "Recording", m.EnabledRecording);
        m.recordingButtonOn = recording[0];
        m.recordingButtonOff = recording[1];
        m.versionText = Build.Text(t, "VersionText");
        Build.Button(t, "CloseButton", () => canvas.SetTrigger("End"));
        Build.Button(t, "VideosButton", m.OpenLobiVideos);
    }

    /// <summary>An on/off pair: the On button shows while the setting is on, and pressing it turns it off.</summary>
    static Button[] Switch(Transform parent, string name, System.Action<bool> set)
    {
        // Both variables are declared before either button exists so each lambda can reach both.
        // They are read only on a click, after both are assigned. Both buttons start active.
        Button on = null, off = null;
        // Pressing On calls set(false), hides On and shows Off. Pressing Off does the reverse with
        // set(true).
        on = Build.Button(parent, name + "OnButton", () => { set(false); on.gameObject.SetActive(false); off.gameObject.SetActive(true); });
        off = Build.Button(parent, name + "OffButton", () => { set(true); off.gameObject.SetActive(false); on.gameObject.SetActive(true); });
        return new[] { on, off };
    }

    /// <summary>
    /// Each dialog differs only in its manager type, its button prefix and which of the manager's
    /// bool methods receives the answer.
    /// </summary>
    static void ReviewDialog() { Dialog<ReviewDialogManager>("ReviewDialog", "Review", m => m.Review); }
    static void VideoRecordingDialog() { Dialog<VideoRecordingDialogManager>("VideoRecordingDialog", "Record", m => m.Recording); }
    static void AppliStoreDialog() { Dialog<AppliStoreDialogManager>("AppliStoreDialog", "Store", m => m.Store); }

    /// <summary>A yes/no dialog: each answer goes to the manager, then the canvas fades out ("End").</summary>
    static void Dialog<T>(string scene, string prefix, System.Func<T, System.Action<bool>> answer) where T : MonoBehaviour
    {
        // Fades out on "End".
        var canvas = Build.Canvas(scene + "Canvas", false, "End");
        // The private fields are set through reflection. Each name must match a field declared on
        // T exactly, or GetField returns null and SetValue throws. Set returns its target, which
        // lets the two calls chain.
        var m = canvas.gameObject.AddComponent<T>().Set("canvasAnimator", canvas).Set("fadeEventReceiver", canvas.GetComponent<FadeEventReceiver>());
        // Called once, so a is the chosen answer method bound to this manager.
        var a = answer(m);
        // The answer is delivered before the fade-out trigger. "Yes" passes true and "No" passes
        // false.
        Build.Button(canvas.transform, prefix + "YesButton", () => { a(true); canvas.SetTrigger("End"); });
        Build.Button(canvas.transform, prefix + "NoButton", () => { a(false); canvas.SetTrigger("End"); });
    }
}
