using System.Linq;
using CustomLorvavioScript;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Uno;
using Xunit;
using static Host;
using Wand = TiltFive.Input.WandButton;

public class MenuTests
{
    // The shell every menu scene holds: managers kept across scenes, the fade and the scene changer.
    static void Shell(params string[] clips)
    {
        Add<ServiceLocator>(Globals(clips));
        Add<FadeManager>().blockingImage = Add<Image>();
        Add<SceneChanger>();
    }

    /// <summary>
    /// The wheel gets one option per game name, with title, description, material, audio clip,
    /// scene and sprite all derived from that name; the default option is 1.
    /// </summary>
    static CircularMenu Wheel(params string[] games)
    {
        GameObject icon = new GameObject("Icon");
        icon.SetActive(false);
        Add<WheelIcon>(icon).spriteRenderer = Add<SpriteRenderer>(icon);
        CircularMenu menu = Add<CircularMenu>();
        Material target = new Material { name = "Wheel" };
        menu.maxSegments = 8;
        menu.rotateSpeed = 0.2f;
        menu.rotationAxis = Vector3.forward;
        menu.inputDeathZone = 0.5f;
        menu.radio = 1;
        menu.defaultOption = 1;
        menu.wheelIconPrefab = icon;
        menu.wheelTransform = Child(menu.transform, "Icons").transform;
        menu.menuRotatorTransform = Child(menu.transform, "Rotator").transform;
        menu.menuRotatorRender = Add<MeshRenderer>(menu.menuRotatorTransform.gameObject);
        menu.menuRotatorRender.sharedMaterials = new[] { target };
        menu.targetMaterial = target;
        menu.selectables = games.Select(g => new CircularMenuOption { title = g, description = g + " text", material = new Material { name = g }, audio = g, scene = g, sprite = new Sprite() }).ToArray();
        menu.gameDisplayer = Add<GameInfoDisplayer>();
        menu.gameDisplayer.titleComponent = Add<TextMeshPro>();
        menu.gameDisplayer.descriptionComponent = Add<TextMeshPro>();
        menu.cartridgeDisplayer = Add<CartridgeDisplayer>();
        menu.cartridgeDisplayer.myRenderer = Add<MeshRenderer>();
        menu.audioPlayer = Add<PlayAudioFamily>();
        return menu;
    }

    /// <summary>
    /// Index 0 is Quit, so the wheel's default option 1 is Drop.
    /// </summary>
    static string[] Games = { "Quit", "Drop", "Eye", "Fling", "Fish" };

    static string Hovered(CircularMenu menu) => menu.gameDisplayer.titleComponent.text;

    /// <summary>
    /// One frame of stick tilt, then the stick is released and the menu is given frames to finish
    /// turning.
    /// </summary>
    static void Tilt(float x, int frames = 20)
    {
        TiltFive.Input.SetStickTilt(new Vector2(x, 0));
        Step();
        TiltFive.Input.SetStickTilt(Vector2.zero);
        Step(frames);
    }

    [Fact]
    public void WheelMenuHoversTurnsAndOpensTheChosenGame()
    {
        CircularMenu menu = null;
        bool loaded = false;
        Load(() => { Shell(Games); menu = Wheel(Games); });
        SceneManager.RegisterScene("Eye", () => loaded = true);
        // On start the default option is shown: its title and description, its material on the
        // cartridge and its clip playing.
        Step(20);
        Assert.Equal(("Drop", "Drop text"), (Hovered(menu), menu.gameDisplayer.descriptionComponent.text));
        Assert.Equal(menu.selectables[1].material, menu.cartridgeDisplayer.myRenderer.sharedMaterial);
        Assert.Equal(new[] { "Drop" }, Playing());

        // Holding the stick left for three frames leaves the hovered option unchanged; it reads
        // Eye only after the stick is released and the wheel has turned.
        TiltFive.Input.SetStickTilt(new Vector2(-0.8f, 0));
        Step(3);
        Assert.Equal("Drop", Hovered(menu));
        TiltFive.Input.SetStickTilt(Vector2.zero);
        Step(20);
        Assert.Equal("Eye", Hovered(menu));
        Assert.Equal(90f, menu.menuRotatorTransform.localEulerAngles.z, 1);

        // A tilt of 0.3 is under the 0.5 dead zone, so the moves here come from the keys: D goes
        // back to Drop and A forward to Eye.
        TiltFive.Input.SetStickTilt(new Vector2(0.3f, 0));
        Input.SetKey(KeyCode.D, true);
        Step(20);
        Input.SetKey(KeyCode.D, false);
        Assert.Equal("Drop", Hovered(menu));
        Input.SetKey(KeyCode.A, true);
        Step(20);
        Assert.Equal("Eye", Hovered(menu));

        var fadeOut = Listen("FadeOut");
        TiltFive.Input.SetTrigger(1);
        Step();
        // The trigger saves option 2 and emits FadeOut at once, but the Eye scene loads only after
        // a few more frames.
        Assert.Equal((2, 1, false), (PlayerPrefs.GetInt("SelectedOption"), fadeOut.Count, loaded));
        Step(10);
        Assert.True(loaded);
    }

    [Fact]
    public void WheelIndexWrapsBothWaysAndOptionZeroQuits()
    {
        CircularMenu menu = null;
        Load(() => { Shell(Games); menu = Wheel(Games); });
        // A saved option of 6 with five games shows Drop, index 1, so the saved index wraps modulo
        // the count.
        PlayerPrefs.SetInt("SelectedOption", 6);
        Step();
        Assert.Equal("Drop", Hovered(menu));
        // Right tilts lower the index: Drop 1 to Quit 0, then wraps to Fish 4; a left tilt from
        // Fish wraps up to Quit 0.
        Tilt(0.8f);
        Tilt(0.8f);
        Assert.Equal("Fish", Hovered(menu));
        Tilt(-0.8f);
        Assert.Equal("Quit", Hovered(menu));
        // Space confirms option 0, which asks the application to quit.
        Input.SetKey(KeyCode.Space, true);
        Step();
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void WheelCyclesAnEvenNumberOfGamesInOrder()
    {
        CircularMenu menu = null;
        string[] games = Games.Take(4).ToArray();
        Load(() => { Shell(games); menu = Wheel(games); });
        Step();
        string Turn(float x) { Tilt(x); return Hovered(menu); }
        // With four games, left tilts step the index up from Drop and wrap from Fling to Quit, and
        // right tilts step it down and wrap from Quit to Fling.
        Assert.Equal(new[] { "Eye", "Fling", "Quit", "Drop", "Eye" }, Enumerable.Range(0, 5).Select(_ => Turn(-0.8f)));
        Assert.Equal(new[] { "Drop", "Quit", "Fling", "Eye", "Drop", "Quit" }, Enumerable.Range(0, 6).Select(_ => Turn(0.8f)));
    }

    static MainMenuManager Carousel(bool[] enabled, out SelectableElement[] items)
    {
        MainMenuManager menu = Add<MainMenuManager>();
        menu.selectedAnimName = "Selected";
        menu.idleAnimName = "Idle";
        menu.itemToRotate = Child(menu.transform, "Carousel").transform;
        menu.playText = Child(menu.transform, "Play").transform;
        // Item i sits at i times 90 degrees, so the carousel's y angle gives the selected index.
        menu.rotations = enabled.Select((_, i) => i * 90f).ToArray();
        menu.animators = new Animator[enabled.Length];
        items = new SelectableElement[enabled.Length];
        for (int i = 0; i < enabled.Length; i++)
        {
            menu.animators[i] = Add<Animator>();
            items[i] = Add<SelectableElement>(menu.animators[i].gameObject);
            items[i].enabledItem = enabled[i];
            items[i].gameName = Child(items[i].transform, "Name").transform;
            items[i].selectedItem = new UnityEngine.Events.UnityEvent();
            items[i].deSelectedItem = new UnityEngine.Events.UnityEvent();
            items[i].confirmItem = new UnityEngine.Events.UnityEvent();
        }
        return menu;
    }

    [Fact]
    public void CarouselMovesWrapsAndConfirmsEnabledItems()
    {
        MainMenuManager menu = null;
        SelectableElement[] items = null;
        // Three items where the third is disabled; each confirm records its index, and item 0 also
        // exits the game.
        Load(() => { Shell(); menu = Carousel(new[] { true, true, false }, out items); });
        int confirmed = -1;
        for (int i = 0; i < items.Length; i++) { int n = i; items[i].confirmItem.AddListener(() => confirmed = n); }
        items[0].confirmItem.AddListener(menu.ExitGame);
        PlayerPrefs.SetInt("SelectedOption", 1);
        var fadeIn = Listen("FadeIn");
        // The saved option 1 turns the carousel to 90 degrees, and the scene fades in once.
        Step(10);
        Assert.Equal(90f, menu.itemToRotate.localEulerAngles.y, 1);
        Assert.Single(fadeIn);

        TiltFive.Input.SetStickTilt(new Vector2(-0.8f, 0));
        Step(1, 0.1f);
        TiltFive.Input.SetStickTilt(Vector2.zero);
        Step(9, 0.1f);
        Assert.Equal(180f, menu.itemToRotate.localEulerAngles.y, 1);
        // Selecting the disabled item 2 hides the play text and shows that item's name while
        // hiding item 1's; the animators get Selected and Idle.
        Assert.Equal((Vector3.zero, Vector3.one, Vector3.zero), (menu.playText.localScale, items[2].gameName.localScale, items[1].gameName.localScale));
        Assert.Equal(("Selected", "Idle"), (menu.animators[2].firedTriggers.Last(), menu.animators[1].firedTriggers.Last()));

        // Return on a disabled item confirms nothing.
        Input.SetKey(KeyCode.Return, true);
        Step(10, 0.1f);
        Input.SetKey(KeyCode.Return, false);
        Assert.Equal(-1, confirmed);

        // Each D press moves back one item, 2 to 1 to 0, and the play text returns for enabled
        // items.
        foreach (int item in new[] { 1, 0 })
        {
            Input.SetKey(KeyCode.D, true);
            Step();
            Input.SetKey(KeyCode.D, false);
            Step(10, 0.1f);
            Assert.Equal(item * 90f, menu.itemToRotate.localEulerAngles.y, 1);
            Assert.Equal(Vector3.one, menu.playText.localScale);
        }
        var fadeOut = Listen("FadeOut");
        TiltFive.Input.SetTrigger(1);
        Step(5, 0.1f);
        // The trigger fades out and saves option 0 at once; the confirm waits until later frames.
        Assert.Equal((1, -1, 0), (fadeOut.Count, confirmed, PlayerPrefs.GetInt("SelectedOption", -1)));
        Step(2, 0.1f);
        // The confirm of item 0 runs its exit listener and deletes the saved option, so the
        // default -1 comes back.
        Assert.Equal(0, confirmed);
        Assert.True(Application.quitRequested);
        Assert.Equal(-1, PlayerPrefs.GetInt("SelectedOption", -1));
    }

    [Fact]
    public void CarouselWrapsAndRepeatsNoFasterThanItsDelay()
    {
        MainMenuManager menu = null;
        Load(() => { Shell(); menu = Carousel(new[] { true, true, true, true }, out _); });
        Step();
        TiltFive.Input.SetStickTilt(new Vector2(0.8f, 0));
        // Holding right wraps from 0 to 3 right away and moves once more, to 2, only later; 0.7
        // seconds is too soon and 1.5 seconds is enough for the repeat.
        Step(7, 0.1f);
        Assert.Equal(3 * 90f, menu.itemToRotate.localEulerAngles.y, 1);
        Step(8, 0.1f);
        Assert.Equal(2 * 90f, menu.itemToRotate.localEulerAngles.y, 1);
    }

    [Fact]
    public void FadesTweenTheImageAndReportWhenDone()
    {
        FadeManager fade = null;
        Load(() => { fade = Add<FadeManager>(); fade.blockingImage = Add<Image>(); fade.fadedOutColor = new Color(0, 0, 0, 1); fade.fadedInColor = new Color(0, 0, 0, 0); });
        var inDone = Listen("FadeInComplete");
        var outDone = Listen("FadeOutComplete");
        var hide = Listen("kHideInstructions");
        // FadeOut emits kHideInstructions inside the emit call.
        SignalManager.Instance.EmitSignal("FadeOut");
        Assert.Single(hide);
        // At 0.05 seconds the fade-out has not finished; by 0.15 seconds it has, with the image at
        // the faded-out colour.
        Step(1, 0.05f);
        Assert.Empty(outDone);
        Step(2, 0.05f);
        Assert.Equal((1, fade.fadedOutColor), (outDone.Count, fade.blockingImage.color));
        SignalManager.Instance.EmitSignal("FadeIn");
        Step(3, 0.05f);
        Assert.Equal((1, fade.fadedInColor), (inDone.Count, fade.blockingImage.color));
    }

    [Fact]
    public void PausePanelResumesOrLeavesForTheMainMenu()
    {
        PauseGame pause = null;
        bool menu = false;
        Load(() =>
        {
            Shell();
            Add<AppManager>();
            pause = Add<PauseGame>();
            pause.panel = new GameObject("Panel");
            pause.m_animator = Add<Animator>();
        });
        SceneManager.RegisterScene("MainMenu", () => { menu = true; Add<AppManager>(); });
        Step();
        pause.panel.SetActive(false);
        void Press(Wand button)
        {
            Wand(button, true);
            Step();
            Wand(button, false);
        }

        // The left bumper does nothing while not paused: no trigger fires and no scene loads, even
        // after a FadeOut.
        Press(Wand.BUMPER_LEFT);
        SignalManager.Instance.EmitSignal("FadeOut");
        Step(10);
        Assert.Empty(pause.m_animator.firedTriggers);
        Assert.False(menu);

        // The centre button opens the panel and freezes time.
        Press(Wand.CENTER);
        Assert.True(pause.panel.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        // The right bumper resumes: the panel closes, time runs again and the animator gets a
        // single Exit trigger.
        Press(Wand.BUMPER_RIGHT);
        Assert.Equal((false, 1f, "Exit"), (pause.panel.activeSelf, Time.timeScale, pause.m_animator.firedTriggers.Single()));

        // Leaving while paused: the fade runs on unscaled time, and the main menu's AppManager
        // sets the time scale back.
        Press(Wand.CENTER);
        Press(Wand.BUMPER_LEFT);
        Assert.Equal(0f, Time.timeScale);
        Step(10);
        Assert.True(menu);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void LeavingAGameReturnsToTheMenu()
    {
        bool menu = false, drop = false;
        MoveToPlaceAtEnd phone = null;
        Transform holder = null;
        Load(() =>
        {
            holder = new GameObject("Holder").transform;
            holder.position = new Vector3(0, 2, 0);
            phone = Add<MoveToPlaceAtEnd>();
            phone.parentReference = holder;
            phone.destination = new Vector3(1, 0, 0);
            phone.ChangeScale = true;
            phone.ChangeScaleVector = Vector3.one * 2;
        });
        Step();
        SignalManager.Instance.EmitSignal("ExitGame");
        // After 70 frames the phone is parented to the holder at holder position plus destination,
        // (0, 2, 0) + (1, 0, 0), turned to 180 degrees yaw and doubled in scale.
        Step(70);
        Assert.True(phone.transform.parent == holder);
        Assert.Equal(new Vector3(1, 2, 0), phone.transform.position);
        Assert.Equal(180f, phone.transform.eulerAngles.y, 1);
        Assert.Equal(Vector3.one * 2, phone.transform.localScale);

        Load(() => Shell());
        SceneManager.RegisterScene("MainMenu", () => menu = true);
        // With the shell loaded, ExitGame leads to the main menu scene within ten frames.
        SignalManager.Instance.EmitSignal("ExitGame");
        Step(10);
        Assert.True(menu);

        Load(() => Add<ReturnToMainMenu>().mainMenuName = "Drop");
        SceneManager.RegisterScene("Drop", () => drop = true);
        // ReturnToMainMenu loads the scene it names, here Drop, inside the FadeOut emit call.
        SignalManager.Instance.EmitSignal("FadeOut");
        Assert.True(drop);
    }

    [Fact]
    public void TimesUpShowsAndSounds()
    {
        TimesUpHelper helper = null;
        Load(() =>
        {
            Audio(new GameObject("Audio"), "MiniGames_TimesUp!");
            helper = Add<TimesUpHelper>();
            Add<Animator>(helper.gameObject);
            helper.timeGO = new GameObject("Time");
            helper.upGO = new GameObject("Up");
        });
        Step();
        Assert.False(helper.timeGO.activeSelf || helper.upGO.activeSelf);
        // TimerUp shows both objects and fires TimeIsUp within the emit call; the sound starts
        // only when TimesUpSound is called.
        SignalManager.Instance.EmitSignal("TimerUp");
        Assert.True(helper.timeGO.activeSelf && helper.upGO.activeSelf);
        Assert.Contains("TimeIsUp", helper.GetComponent<Animator>().firedTriggers);
        helper.TimesUpSound();
        Step();
        Assert.Equal(new[] { "MiniGames_TimesUp!" }, Playing());
    }

    [Fact]
    public void ManualSceneFadesInAndCoinsCount()
    {
        MarblesCoinHandler coins = null;
        Load(() =>
        {
            Add<ManualGameHandler>();
            coins = Add<MarblesCoinHandler>();
            coins.waitingTime = 0.5f;
            coins.timeShowUI = 0.5f;
            coins.textContainer = Add<Text>();
            coins.imageCoin = Add<Image>();
        });
        var fadeIn = Listen("FadeIn");
        // The manual scene fades in after more than 0.05 and at most 0.15 seconds.
        Step(1, 0.05f);
        Assert.Empty(fadeIn);
        Step(2, 0.05f);
        Assert.Single(fadeIn);
        // At 0.5 seconds the coin image is fully opaque, a frame later it is below half, and by
        // about one second text and image are both opaque again.
        Step(7, 0.05f);
        Assert.Equal(1f, coins.imageCoin.color.a);
        Step(1, 0.05f);
        Assert.True(coins.imageCoin.color.a < 0.5f);
        Step(10, 0.05f);
        Assert.Equal((1f, 1f), (coins.textContainer.color.a, coins.imageCoin.color.a));
        // Each AddCoin raises the shown count by one, from 0 to 2.
        coins.AddCoin();
        coins.AddCoin();
        Assert.Equal("2", coins.textContainer.text);
    }

    [Fact]
    public void LaserStopsAtTheFirstHitOnItsMask()
    {
        LineRenderer line = null;
        LaserPointer laser = null;
        Load(() =>
        {
            laser = Add<LaserPointer>();
            line = Add<LineRenderer>(laser.gameObject);
            // Twenty segments on layer mask 1, which holds only layer 0; the expected second point
            // gives a spacing of 0.2 along z.
            laser.Set("m_LineRenderer", line).Set("m_SegmentCount", 20).Set("m_SegmentScale", 10).Set("m_HitMask", (LayerMask)1).Set("m_LaserOrigin", laser.transform);
            Add<BoxCollider>().transform.position = new Vector3(0, 0, 2.5f);
            BoxCollider other = Add<BoxCollider>();
            other.transform.position = new Vector3(0, 0, 1.5f);
            // The nearer box is on layer 3, outside the mask, so only the layer-0 unit box at z
            // 2.5 can stop the beam.
            other.gameObject.layer = 3;
        });
        Step();
        Assert.False(line.enabled);
        laser.Active(true);
        Assert.Equal((true, 20), (line.enabled, line.positionCount));
        // Segments run 0.2 apart until the hit on the box's near face at z = 2; points 10 to 19
        // all sit at that hit.
        Assert.Equal(new Vector3(0, 0, 0.2f), line.GetPosition(1));
        for (int i = 10; i < 20; i++)
            Assert.Equal(new Vector3(0, 0, 2f), line.GetPosition(i));
    }

    [Fact]
    public void SceneHelpersFollowFaceScrollAndBend()
    {
        LookAtTransform look = null;
        MirrorTransformPos mirror = null;
        ScrollingTexture scroll = null;
        Load(() =>
        {
            Transform target = new GameObject("Target").transform;
            target.position = new Vector3(5, 0, 0);
            look = Add<LookAtTransform>();
            look.objective = target;
            look.offset = new Vector3(0, 10, 0);
            mirror = Add<MirrorTransformPos>();
            mirror.toFollow = target;
            scroll = Add<ScrollingTexture>();
            Add<MeshRenderer>(scroll.gameObject).sharedMaterial = new Material();
            scroll.scrollSpeed0 = 1;
            scroll.scrollSpeed1 = 2;
            Add<ChangeInGravity>().Set("newGravity", new Vector3(0, -1, 0));
        });
        Step(5, 0.02f);
        Assert.Equal(100f, look.transform.eulerAngles.y, 1);
        // The mirror copies the target's position, and the scrolling texture's offset is (time, 2
        // × time) from its two speeds.
        Assert.Equal(new Vector3(5, 0, 0), mirror.transform.position);
        Vector2 offset = scroll.GetComponent<Renderer>().material.GetTextureOffset("_MainTex");
        Assert.Equal((Time.time, 2 * Time.time), (offset.x, offset.y));
        Assert.Equal(new Vector3(0, -1, 0), Physics.gravity);
        // Destroying the gravity changer puts gravity back to -9.81 on y.
        Object.Destroy(Object.FindObjectOfType<ChangeInGravity>());
        Assert.Equal(-9.81f, Physics.gravity.y, 3);
    }
}
