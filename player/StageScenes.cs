// The player's Title and Stage scenes, the prefabs and asset bundles they load, and the stage data
// (Resources "GameDatas/DevelopmentGameData"), built in code as Unity's editor would hold them.
// Art is a blank placeholder.
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the Title and Stage scenes, the prefabs and bundles they load, and the stage list that
/// Register publishes as a resource.
/// </summary>
static class StageScenes
{
    /// <summary>A radish, and so a stage block, is two orthographic half-heights tall.</summary>
    public const float RadishLength = 10f;

    /// <summary>
    /// Built once in Register and handed to every Stage build's RadishManager, so Register must run
    /// before a Stage scene is built.
    /// </summary>
    static ItemLevel itemLevelPrefab;
    static Sparrow sparrowPrefab;

    public static void Register()
    {
        Engine.RegisterScene("Title", Title);
        Engine.RegisterScene("Stage", Stage);
        // MakePrefab runs the builder and returns its root. The component is then taken from that
        // root.
        itemLevelPrefab = Engine.MakePrefab(ItemLevel).GetComponent<ItemLevel>();
        sparrowPrefab = Engine.MakePrefab(Sparrow).GetComponent<Sparrow>();
        Engine.RegisterResource("DontDestroyObject", Engine.MakePrefab(DontDestroyObject));
        // A 1200×630 texture registered as the resource "twitterImg".
        Engine.RegisterResource("twitterImg", new Texture2D(1200, 630) { name = "twitterImg" });
        // The whole stage list is built once here, at registration.
        Engine.RegisterResource("GameDatas/DevelopmentGameData", GameData());
        foreach (var type in new[] { "Normal", "Black", "Bronze", "Silver", "Gold" }) Engine.RegisterBundle("RadishBody/" + type);
        // Each of the four Gorilla bundles gets its own prefab from a separate MakePrefab call.
        // "Black" has a RadishBody bundle but no Gorilla bundle.
        foreach (var type in new[] { "Normal", "Bronze", "Silver", "Gold" }) Engine.RegisterBundle("Gorilla/" + type, Engine.MakePrefab(Gorilla));
        foreach (var time in new[] { "DayTime", "Evening", "Night" }) Engine.RegisterBundle("StageBackground/" + time);
        Engine.RegisterBundle("StageSelectGround");
        Engine.RegisterBundle("StageSelectBackground");
    }

    /// <summary>
    /// The title canvas has no fade-in and no fade-out triggers.
    /// </summary>
    static void Title()
    {
        var canvas = Build.Canvas("TitleCanvas", false);
        canvas.gameObject.AddComponent<TitleManager>().canvasAnimator = canvas;
        // The title animation runs once the animator is enabled and ends with its event.
        canvas.enabled = false;
        // A 3-second clip that plays once the animator is enabled and ends by firing
        // EndTitleAnimation.
        canvas.AddClip("", 3f, "EndTitleAnimation");
        Build.Text(canvas.transform, "TitleText", "大根にしがみつく女子高生");
    }

    static void Stage()
    {
        // GameManager starts first: the other scripts read its stage data in their Start.
        var game = Build.Obj("GameManager", null, typeof(GameManager)).GetComponent<GameManager>();
        // The camera carries the rotation and distortion components that the status effects are
        // wired to.
        var camera = Build.Obj("Main Camera", null, typeof(Camera), typeof(RotateTo), typeof(RotateToZ),
            typeof(CameraFilterPack_Distortion_Dream2), typeof(CameraFilterPack_Distortion_Wave_Horizontal));
        // The "MainCamera" tag is what Camera.main looks up.
        camera.tag = "MainCamera";
        // Both filters start disabled. Confusion and Wave receive them in StatusAilments.
        camera.GetComponent<CameraFilterPack_Distortion_Dream2>().enabled = false;
        camera.GetComponent<CameraFilterPack_Distortion_Wave_Horizontal>().enabled = false;
        Build.Obj("EventSystem", null, typeof(EventSystem));

        // The girl stands at (0, -3) with a 1 × 1.5 trigger box.
        var girl = Build.Obj("Girl", null, typeof(Animator), typeof(GirlAnimation), typeof(Girl), typeof(BoxCollider), typeof(Rigidbody)).At(0, -3);
        Trigger(girl, 1f, 1.5f);
        var girlAnimation = girl.GetComponent<GirlAnimation>();
        girlAnimation.animator = girl.GetComponent<Animator>();
        girlAnimation.sunglasses = Build.Obj("Sunglasses", girl.transform).Hidden();
        girl.GetComponent<Girl>().girlAnimation = girlAnimation;

        var radish = Build.Obj("Radish", null, typeof(RadishManager)).GetComponent<RadishManager>();
        // Three bodies at y = i × RadishLength: -10, 0 and 10. Each body has its own child
        // "Sprites" renderer.
        radish.radishSpriteRenderers = new[] { -1, 0, 1 }.Select(i =>
        {
            var body = Build.Obj("RadishBody", radish.transform, typeof(SpriteRenderer)).At(0, i * RadishLength);
            Build.Obj("Sprites", body.transform, typeof(SpriteRenderer));
            return body.GetComponent<SpriteRenderer>();
        }).ToArray();
        // The ground sits at y -10, level with the lowest radish body.
        var ground = Build.Obj("Ground", null, typeof(SpriteRenderer)).At(0, -RadishLength);
        radish.groundSpriteRenderers = new[] { ground.GetComponent<SpriteRenderer>() };
        radish.groundObjects = new[] { ground.transform };
        radish.itemLevelPrefab = itemLevelPrefab;
        radish.sparrowPrefab = sparrowPrefab;
        radish.sparrowView = Build.Obj("SparrowView", null).transform;

        var background = Build.Obj("Background", null, typeof(BackGroundManager)).GetComponent<BackGroundManager>();
        background.sky = Build.Obj("Sky", background.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        background.mountain = Build.Obj("Mountain", background.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        // Only indices 1, 5 and 9 are set, to DayTime, Evening and Night.
        background.backgroundConditions[1] = TimesOfDay.DayTime;
        background.backgroundConditions[5] = TimesOfDay.Evening;
        background.backgroundConditions[9] = TimesOfDay.Night;
        radish.farGroundObjects = new[] { background.mountain.transform };

        // Runs after the camera and the girl exist, because it reads their components.
        StatusAilments(camera, girl.GetComponent<Girl>(), girlAnimation);

        // It fades out on "FadeOut", with no fade-in.
        var canvas = Build.Canvas("StageCanvas", false, "FadeOut");
        var c = canvas.transform;
        game.fadeEventReceiver = canvas.GetComponent<FadeEventReceiver>();
        game.canvasAnimator = canvas;
        game.pauseText = Build.Text(c, "PauseText", "PAUSE");
        game.pauseText.gameObject.SetActive(false);
        game.recordingImage = Build.Image(c, "RecordingImage");
        game.recordingImage.gameObject.SetActive(false);
        game.sizeText = Build.Text(c, "SizeText");
        game.stageNumberingText = Build.Text(c, "StageNumberingText");
        // Starts by showing zero formatted by ToTimeString.
        game.timeRecordText = Build.Text(c, "TimeRecordText", 0f.ToTimeString());
        game.fastestTimeRecordText = Build.Text(c, "FastestTimeRecordText");
        game.previousDeadPlaceSlider = Build.Slider(c, "PreviousDeadPlaceSlider");
        game.progressSlider = Build.Slider(c, "ProgressSlider");
        game.progressGorillaSlider = Build.Slider(c, "ProgressGorillaSlider");
        radish.gorillaIconImage = Build.Image(c, "GorillaIcon");
        radish.gorillaIconImage.enabled = false;
        game.girl = girl.GetComponent<Girl>();
        // The dead line is at y -6. The half line and the previous-dead-place line start at the
        // origin.
        game.deadLine = Build.Obj("DeadLine", null).At(0, -6).transform;
        game.halfLine = Build.Obj("HalfLine", null).transform;
        game.previousDeadPlaceLine = Build.Obj("PreviousDeadPlaceLine", null).transform;
        Build.Button(c, "StartButton", game.BeginPlay);
        // The background writes to the same Text objects that the game manager holds.
        background.timeRecordText = game.timeRecordText;
        background.stageNunberingText = game.stageNumberingText;
    }

    /// <summary>The effects that items start, each on an object named after its class (Item finds them by name).</summary>
    static void StatusAilments(GameObject camera, Girl girl, GirlAnimation girlAnimation)
    {
        // One "Default" snapshot is shared as defaultSnapshot by Confusion, Darkness and Wave.
        // Each of them also gets its own named snapshot.
        var normal = new AudioMixerSnapshot { name = "Default" };
        var bad = Build.Obj("BadWithDirections", null, typeof(BadWithDirections)).GetComponent<BadWithDirections>();
        bad.cameraRotateTo = camera.GetComponent<RotateTo>();
        bad.cameraRotateToZ = camera.GetComponent<RotateToZ>();
        var confusion = Build.Obj("Confusion", null, typeof(Confusion)).GetComponent<Confusion>();
        confusion.cameraFilter = camera.GetComponent<CameraFilterPack_Distortion_Dream2>();
        confusion.confusionMixerGroup = new AudioMixerGroup { name = "Confusion" };
        confusion.defaultSnapshot = normal;
        confusion.confusionSnapshot = new AudioMixerSnapshot { name = "Confusion" };
        var darkness = Build.Obj("Darkness", null, typeof(Animator), typeof(Darkness)).GetComponent<Darkness>();
        darkness.girlAnimation = girlAnimation;
        darkness.defaultSnapshot = normal;
        darkness.darknessSnapshot = new AudioMixerSnapshot { name = "Darkness" };
        var overweight = Build.Obj("Overweight", null, typeof(Overweight)).GetComponent<Overweight>();
        // The fat effect is a particle system on a child of Overweight.
        overweight.effect = Build.Obj("FatEffect", overweight.transform, typeof(ParticleSystem), typeof(ParticleSystemRenderer)).GetComponent<ParticleSystem>();
        overweight.girl = girl;
        overweight.girlAnimation = girlAnimation;
        var slip = Build.Obj("Slip", null, typeof(Slip)).GetComponent<Slip>();
        slip.girl = girl;
        // The slip effect starts hidden, with the three animation names "start", "wait" and "end".
        slip.effectAnimation = Build.Obj("SlipEffect", slip.transform, typeof(Script_SpriteStudio_Root)).Hidden().GetComponent<Script_SpriteStudio_Root>();
        slip.effectAnimation.animationNames = new[] { "start", "wait", "end" };
        var wave = Build.Obj("Wave", null, typeof(Wave)).GetComponent<Wave>();
        wave.cameraFilter = camera.GetComponent<CameraFilterPack_Distortion_Wave_Horizontal>();
        wave.defaultSnapshot = normal;
        wave.waveSnapshot = new AudioMixerSnapshot { name = "Wave" };
        // Roughness is wired only to the girl.
        Build.Obj("Roughness", null, typeof(Roughness)).GetComponent<Roughness>().girl = girl;
    }

    /// <summary>
    /// Registered as the resource "DontDestroyObject". It is one root that carries the five manager
    /// components, with the audio sources and the fade image as its children.
    /// </summary>
    static GameObject DontDestroyObject()
    {
        var root = Build.Obj("DontDestroyObject", null, typeof(AdManager), typeof(AssetBundleManager), typeof(PlayTimeRecorder), typeof(SoundManager), typeof(FadeManager));
        var sound = root.GetComponent<SoundManager>();
        sound.bgmSource = Build.Obj("BGM", root.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        // Only the BGM source loops. The SE source keeps its default setting.
        sound.bgmSource.loop = true;
        sound.seSource = Build.Obj("SE", root.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        var fade = root.GetComponent<FadeManager>();
        var image = Build.Image(root.transform, "Fade");
        // The fade image starts black, and FadeManager drives its colour through ImageColorTo.
        image.color = Color.black;
        fade.imageColorTo = image.gameObject.AddComponent<ImageColorTo>();
        return root;
    }

    static GameObject ItemLevel()
    {
        // Sits at (0.8, 0.8) relative to its parent.
        var level = Build.Obj("ItemLevel", null, typeof(SpriteRenderer), typeof(ItemLevel)).At(0.8f, 0.8f).GetComponent<ItemLevel>();
        level.spriteRenderer = level.GetComponent<SpriteRenderer>();
        // Three sprites named ItemLevel1 to ItemLevel3, at indices 0 to 2.
        level.levelSprites = new[] { 1, 2, 3 }.Select(i => new Sprite { name = "ItemLevel" + i }).ToArray();
        return level.gameObject;
    }

    static GameObject Sparrow()
    {
        // The sparrow starts at (8, 2) with a 1 × 1 trigger box.
        var sparrow = Build.Obj("Sparrow", null, typeof(Sparrow), typeof(BoxCollider)).At(8, 2);
        Trigger(sparrow, 1, 1);
        return sparrow;
    }

    static GameObject Gorilla()
    {
        // The gorilla starts at y = -2 × RadishLength = -20, ten units below the ground at -10.
        var gorilla = Build.Obj("Gorilla", null, typeof(Animator), typeof(Gorilla), typeof(BoxCollider)).At(0, -2 * RadishLength);
        Trigger(gorilla, 1.5f, 1.5f);
        gorilla.GetComponent<Gorilla>().animator = gorilla.GetComponent<Animator>();
        return gorilla;
    }

    /// <summary>
    /// The object must already have a BoxCollider, or GetComponent returns null and the next line
    /// throws. The box is always one unit deep.
    /// </summary>
    static void Trigger(GameObject go, float width, float height)
    {
        var box = go.GetComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(width, height, 1);
    }

    // ---- Stage blocks: what stands on one radish length ----

    static StageBlock Block(params System.Action<Transform>[] contents)
    {
        // Every call makes a new prefab and runs the content builders in the given order on its
        // root. Each Empty() call is therefore a separate prefab with no children.
        return Engine.MakePrefab(() =>
        {
            var block = Build.Obj("StageBlock", null, typeof(StageBlock));
            foreach (var content in contents) content(block.transform);
            return block;
        }).GetComponent<StageBlock>();
    }

    /// <summary>Fibrous roots at x (0 is in the girl's path).</summary>
    static System.Action<Transform> Root(float x, float y) => block =>
        Trigger(Build.Obj("FibrousRoot", block, typeof(FibrousRootParent), typeof(BoxCollider)).At(x, y), 1, 1);

    /// <summary>
    /// The item is centred at x 0. Its private level field is set through reflection and defaults
    /// to 0, so Item&lt;ItemSlip&gt;(0, 1) gives level 1 at y 0.
    /// </summary>
    static System.Action<Transform> Item<T>(float y, int level = 0) where T : Component => block =>
    {
        var item = Build.Obj(typeof(T).Name, block, typeof(T), typeof(BoxCollider)).At(0, y);
        Trigger(item, 1, 1);
        item.GetComponent<T>().Set("level", level);
        var animation = Build.Obj("ItemAnimation", item.transform, typeof(Script_SpriteStudio_Root)).GetComponent<Script_SpriteStudio_Root>();
        animation.animationNames = new[] { "pop" };
        // The material name is passed as it stands.
        animation.TableMaterial = new[] { new Material("trap_dark") };
    };

    /// <summary>
    /// A 1 × 1 trigger at y, with positionY handed to the spawner. For example, stage 7 uses y 0
    /// and positionY -5.
    /// </summary>
    static System.Action<Transform> Spawner(float y, float positionY) => block =>
    {
        var spawner = Build.Obj("SparrowSpawner", block, typeof(SparrowSpawner), typeof(BoxCollider)).At(0, y);
        Trigger(spawner, 1, 1);
        spawner.GetComponent<SparrowSpawner>().positionY = positionY;
    };

    /// <summary>
    /// A 2 × 6 trigger at the block's origin, made as its own prefab on each call.
    /// </summary>
    static StatusAilmentBlock Ailment<T>() where T : StatusAilmentBlock
    {
        return Engine.MakePrefab(() =>
        {
            var block = Build.Obj(typeof(T).Name, null, typeof(T), typeof(BoxCollider));
            Trigger(block, 2, 6);
            return block;
        }).GetComponent<T>();
    }

    /// <summary>
    /// A block with no contents.
    /// </summary>
    static StageBlock Empty() => Block();

    // ---- Stage data ----

    static GameData GameData()
    {
        // One RadishSpriteData per enum value, named after it. Stage looks these up by type, so
        // stages of the same type share one instance.
        var radishes = System.Enum.GetValues(typeof(RadishType)).Cast<RadishType>().ToDictionary(t => t, t =>
        {
            var data = ScriptableObject.CreateInstance<RadishSpriteData>();
            data.radishType = t;
            data.name = t.ToString();
            return data;
        });
        // Null ailments become an empty array. The height is the number of blocks × 10, so stage 1
        // with three blocks is 30 high.
        StageData Stage(int number, RadishType type, StageBlock[] blocks, StatusAilmentBlock[] ailments = null, int sparrows = 0, int gorillaLevel = 0)
        {
            var stage = ScriptableObject.CreateInstance<StageData>();
            // Numbers are zero-padded to two digits, so 1 becomes "Stage01" and 100 becomes
            // "Stage100".
            stage.name = string.Format("Stage{0:00}", number);
            stage.radishSpriteData = radishes[type];
            stage.stageBlockPrefabs = blocks;
            stage.statusAilmentBlockPrefabs = ailments ?? new StatusAilmentBlock[0];
            stage.sparrowCount = sparrows;
            stage.enabledGorilla = gorillaLevel > 0;
            // A gorilla level of 0 disables the gorilla but still stores speed 1. Level 2 enables
            // it with speed 2.
            stage.gorillaSpeedLevel = Mathf.Max(1, gorillaLevel);
            // A stage is as high as its blocks laid end to end.
            return stage.Set("height", (int)(blocks.Length * RadishLength));
        }
        var gameData = ScriptableObject.CreateInstance<GameData>();
        gameData.name = "DevelopmentGameData";
        var designed = new[]
        {
            Stage(1, RadishType.Normal, new[] { Empty(), Block(Root(2, 0)), Empty() }),
            Stage(2, RadishType.Normal, new[] { Empty(), Block(Item<ItemBadWithDirections>(0)), Block(Item<ItemWave>(0)), Empty() }),
            Stage(3, RadishType.Normal, new[] { Empty(), Empty(), Empty(), Empty() },
                new[] { null, Ailment<StatusAilmentBlockSlip>(), Ailment<StatusAilmentBlockRoughness>(), Ailment<StatusAilmentBlockItem>() }, sparrows: 2),
            Stage(4, RadishType.Black, new[] { Empty(), Block(Item<ItemConfusion>(0, 1)), Block(Item<ItemDarkness>(0, 2)), Empty(), Empty() }),
            Stage(5, RadishType.Normal, new[] { Empty(), Block(Item<ItemFat>(0)), Empty(), Block(Root(0, 2)), Empty() }),
            Stage(6, RadishType.Bronze, new[] { Empty(), Block(Item<ItemSlip>(0, 1)), Empty(), Empty(), Empty() }, gorillaLevel: 1),
            Stage(7, RadishType.Silver, new[] { Empty(), Block(Spawner(0, -5)), Empty(), Empty(), Empty(), Empty() }, sparrows: 1, gorillaLevel: 2),
            Stage(8, RadishType.Gold, new[] { Empty(), Empty(), Block(Root(-2, 1)), Empty(), Empty(), Empty() }, gorillaLevel: 3),
            Stage(9, RadishType.Black, new[] { Empty(), Block(Item<ItemWave>(0, 2)), Block(Root(0, 2)), Empty(), Empty(), Empty() }, sparrows: 2),
            Stage(10, RadishType.Normal, new[] { Empty(), Block(Item<ItemConfusion>(0)), Empty(), Block(Root(0, 0)), Empty(), Empty() },
                new[] { null, null, Ailment<StatusAilmentBlockRoughness>() }, gorillaLevel: 1),
            Stage(11, RadishType.Silver, new[] { Empty(), Block(Item<ItemDarkness>(0, 1)), Empty(), Empty(), Block(Root(0, 2)), Empty(), Empty() },
                new[] { null, null, null, Ailment<StatusAilmentBlockSlip>() }, sparrows: 3, gorillaLevel: 2),
            Stage(12, RadishType.Gold, new[] { Empty(), Block(Item<ItemFat>(0, 3)), Empty(), Block(Item<ItemBadWithDirections>(0, 2)), Empty(), Block(Root(0, 1)), Empty(), Empty() },
                sparrows: 3, gorillaLevel: 3),
        };
        // Past the twelve designed stages their layouts repeat up to stage 100, the last that the save
        // migration reads, so the map reaches the evening and night skies (past stages 40 and 80).
        gameData.stages = designed.Concat(Enumerable.Range(designed.Length, 100 - designed.Length).Select(i =>
        {
            // i runs from 12 to 99. i = 12 reuses stage 1's layout as stage 13, and i = 99 uses
            // designed[99 % 12 = 3] (stage 4's layout) as stage 100.
            var layout = designed[i % designed.Length];
            // The repeats share the designed stages' block and ailment arrays. Passing 0 when the
            // gorilla is disabled reproduces both its flag and its speed, and the height is
            // recomputed from the same blocks.
            return Stage(i + 1, layout.radishSpriteData.radishType, layout.stageBlockPrefabs, layout.statusAilmentBlockPrefabs,
                layout.sparrowCount, layout.enabledGorilla ? layout.gorillaSpeedLevel : 0);
        })).ToArray();
        // The result is twelve designed stages followed by 88 repeats, 100 in all.
        return gameData;
    }
}
