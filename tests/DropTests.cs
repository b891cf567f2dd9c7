using System.Collections.Generic;
using System.Linq;
using CustomLorvavioScript;
using SplineKitPro;
using TheDrop;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Uno;
using Xunit;
using static Host;

// Found in the scene after a spawn: every clone of a prefab that carries it reports here.
public class Spawned : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by every test in the process, and entries are only ever added. That
    /// is why tests clear it before the steps whose spawns they count.
    /// </summary>
    public static readonly List<Spawned> All = new List<Spawned>();
    void Awake() => All.Add(this);
}

public class DropTests
{
    /// <summary>
    /// Deactivated so the original serves as a template rather than a live scene object; the
    /// Spawned on it is copied into every clone.
    /// </summary>
    static GameObject Prefab(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        Add<Spawned>(go);
        return go;
    }

    /// <summary>
    /// The Player tag, rigidbody, sphere collider and CollisionHandler let it fall, land and score.
    /// The Marker prefab given to LandingMarker is where the Marker(Clone) checked in the scoring
    /// test comes from.
    /// </summary>
    static GameObject Character()
    {
        GameObject guy = Prefab("Guy");
        guy.tag = "Player";
        Add<Rigidbody>(guy);
        Add<SphereCollider>(guy);
        Add<CollisionHandler>(guy);
        Add<LandingMarker>(guy).Set("m_LandingMarker", Prefab("Marker"));
        return guy;
    }

    /// <summary>
    /// Five character prefabs go in m_Objects, and the AudioSource is the one checked for playing
    /// after a launch. Set returns the component itself, which is why the chain can end the method.
    /// </summary>
    static Launcher Launcher()
    {
        Launcher launcher = Add<Launcher>();
        Add<AudioSource>(launcher.gameObject);
        launcher.m_Wand = new GameObject("Wand").transform;
        launcher.arrow = Add<Animator>();
        return launcher.Set("m_Objects", Enumerable.Range(0, 5).Select(_ => Character()).ToArray()).Set("m_LaunchClip", Clip("Launch"));
    }

    /// <summary>
    /// A 100 by 100 box one unit thick, centred at y = -0.5, so its top face lies exactly at y = 0.
    /// </summary>
    static void Ground() => Add<BoxCollider>().Set("size", new Vector3(100, 1, 100)).transform.position = new Vector3(0, -0.5f, 0);

    /// <summary>
    /// A full press and release: the trigger is held for one frame, then released for the next.
    /// </summary>
    static void Pull()
    {
        TiltFive.Input.SetTrigger(1);
        Step();
        TiltFive.Input.SetTrigger(0);
        Step();
    }

    [Fact]
    public void GameFlowFromSetupToExit()
    {
        GameController game = null;
        TargetSpawner spawner = null;
        GameManifest manifest = ScriptableObject.CreateInstance<GameManifest>();
        Load(() =>
        {
            // These are the clip names the checks below later find in Playing().
            Globals("Instructions", "VO_TimesUp", "VO_GameEnd", "VO_MidLevelBanter", "TheDrop_Commentary_DropGuy");
            Add<FadeManager>().blockingImage = Add<Image>();
            Add<Timer>();
            Launcher();
            manifest.m_ScrollSpeed = 5;
            manifest.m_SpawnList = new TargetClump[0];
            manifest.m_GroundTexture = new Material { name = "Ground" };
            manifest.m_SplinesPrefab = Prefab("Splines");
            GameObject ground = new GameObject("Ground");
            Add<MeshRenderer>(ground);
            Add<UVScroller>(ground);
            spawner = Add<TargetSpawner>();
            game = Add<GameController>().Set("m_GameManifest", manifest).Set("m_GroundObject", ground).Set("m_Spawner", spawner)
                .Set("TriggerUI", new GameObject("Trigger UI")).Set("WandTrackingUI", new GameObject("Tracking UI"));
            // Balloons start disabled; the check after kTimerAnim proves that gameplay is what
            // turns them on.
            Add<Spawn_Balloons>(game.gameObject).Set("m_BalloonPrefab", Prefab("Balloon")).enabled = false;
            game.instructions = new GameObject("Instructions");
            game.instructions.SetActive(false);
            game.Get<GameObject>("TriggerUI").SetActive(false);
        });
        // Collects each ExitGame emission, so its count shows when the game asks to leave.
        var exit = Listen("ExitGame");
        Step(20, 0.02f);
        // After 20 steps of 0.02 s (0.4 s), setup has copied scroll speed 5 from the manifest and
        // started the ground scrolling. The spawner holds the very same spawn-list array, since
        // tuple equality compares arrays by reference.
        Assert.Equal((5f, manifest.m_SpawnList, true), (game.m_GlobalScrollSpeed, spawner.m_SpawnList, game.Get<GameObject>("m_GroundObject").GetComponent<UVScroller>().m_Scrolling));
        Assert.True(game.instructions.activeSelf);
        Assert.Equal(new[] { "Instructions" }, Playing());

        // Starts play: the spawner runs, game time is on, the trigger UI and balloons are enabled,
        // banter plays and the timer has begun to count down.
        SignalManager.Instance.EmitSignal("kTimerAnim");
        Step();
        Assert.True(spawner.m_IsActive && game.m_GameTime && game.Get<GameObject>("TriggerUI").activeSelf && game.GetComponent<Spawn_Balloons>().enabled);
        Assert.Contains("VO_MidLevelBanter", Playing());
        Assert.True(Object.FindObjectOfType<Timer>().timeRatio < 1);

        // Steps total 2.2 s, then 2.4 s, then 4 s. So the launcher is gone and times-up plays
        // within 2.2 s, the end line within 4.6 s, and ExitGame comes after 4.6 s but within 8.6
        // s.
        SignalManager.Instance.EmitSignal("GameOver");
        Step(110, 0.02f);
        Assert.Null(Object.FindObjectOfType<Launcher>());
        Assert.False(spawner.m_IsActive);
        Assert.Contains("VO_TimesUp", Playing());
        Step(120, 0.02f);
        Assert.Contains("VO_GameEnd", Playing());
        Assert.Empty(exit);
        Step(200, 0.02f);
        Assert.Single(exit);
    }

    [Fact]
    public void LauncherFiresOnlyWhileInputIsOnAndAgainAfterALanding()
    {
        Launcher launcher = null;
        Load(() =>
        {
            Globals("TheDrop_Commentary_DropGuy");
            Add<GameController>().Set("m_testMode", true);
            launcher = Launcher();
            Ground();
        });
        // Launcher() built five character originals during Load; clearing here leaves only
        // launches in the list.
        Spawned.All.Clear();
        Step(3);
        launcher.m_Wand.position = new Vector3(0, 1, 0);
        Step();
        // The launcher follows the wand within one frame.
        Assert.Equal(new Vector3(0, 1, 0), launcher.transform.position);
        launcher.m_Wand.position = Vector3.zero;
        Pull();
        // Before StartGame, a full pull launches nothing.
        Assert.Empty(Spawned.All);

        SignalManager.Instance.EmitSignal("StartGame");
        Step();
        TiltFive.Input.SetTrigger(1);
        Step();
        // Holding the trigger for one frame after StartGame launches exactly one guy.
        Rigidbody guy = Spawned.All.Single().GetComponent<Rigidbody>();
        Assert.Equal(4.9f, guy.transform.position.y, 3);
        // A speed of √(2·9.81) ≈ 4.43 is the speed that lifts a body 1 m against gravity of 9.81.
        Assert.Equal(Mathf.Sqrt(2 * 9.81f), guy.velocity.magnitude, 2);
        Assert.True(launcher.GetComponent<AudioSource>().isPlaying);
        TiltFive.Input.SetTrigger(0);

        Step(120);
        Assert.True(guy.GetComponent<CollisionHandler>().m_OnGround);
        Step(40);
        // Once the guy is grounded and 40 more frames have passed, the launcher is Ready to fire
        // again.
        Assert.Equal(global::TheDrop.Launcher.eState.Ready, launcher.m_State);
        SignalManager.Instance.EmitSignal("PauseGame");
        Step();
        Pull();
        // While paused, a pull adds no launch; the count stays at one.
        Assert.Single(Spawned.All);
        SignalManager.Instance.EmitSignal("UnpauseGame");
        Step();
        // Away from the origin and turned to +x, the launch keeps its speed and follows the launcher.
        launcher.m_Wand.position = new Vector3(3, 0, 0);
        launcher.m_Wand.rotation = Quaternion.Euler(0, 90, 0);
        TiltFive.Input.SetTrigger(1);
        Step();
        Assert.Equal(2, Spawned.All.Count);
        guy = Spawned.All[1].GetComponent<Rigidbody>();
        Assert.Equal(Mathf.Sqrt(2 * 9.81f), guy.velocity.magnitude, 2);
        Assert.Equal(0f, guy.velocity.z, 2);
        // With no z part and equal x and y parts, the launch leans 45° up toward +x, each part
        // about 4.43 / √2 ≈ 3.13.
        Assert.Equal(guy.velocity.y, guy.velocity.x, 2);

        // Without the wand one reticle stands m_LaunchDistance ahead of the launcher.
        Load(() =>
        {
            // A second Load with no clip names builds a fresh scene for the wandless case.
            Globals();
            launcher = Launcher().Set("WandEnabled", false).Set("m_Reticle", Prefab("Reticle"));
            launcher.transform.position = new Vector3(3, 0, 0);
            launcher.transform.rotation = Quaternion.Euler(0, 90, 0);
        });
        Step(3);
        // With the launcher at x = 3 facing +x, the reticle at x = 5 shows m_LaunchDistance is 2
        // here.
        Assert.Equal(new Vector3(5, 0, 0), launcher.GetComponentsInChildren<Spawned>().Single().transform.position);
    }

    /// <summary>
    /// At scale 3, the 3 × 0.05 × 3 box becomes a 9 × 0.15 × 9 pad in the world. The three blocks
    /// at local x -1, 0 and 1 are what TargetBounce moves, and rings give 100, 50 and 10 points, or
    /// 7 when rings are off.
    /// </summary>
    static Target Target(bool rings, Transform parent = null)
    {
        Target target = Add<Target>();
        target.transform.parent = parent;
        target.transform.localScale = new Vector3(3, 3, 3);
        Add<BoxCollider>(target.gameObject).Set("size", new Vector3(3, 0.05f, 3));
        Add<MeshRenderer>(target.gameObject);
        Add<TargetBounce>(target.gameObject);
        Add<AudioSource>(target.gameObject);
        for (int i = 0; i < 3; i++)
            Child(target.transform, "Block").transform.localPosition = new Vector3(i - 1, 0, 0);
        Add<ParticleSystem>(Child(target.transform, "Particles"));
        GameObject points = Prefab("Points");
        Add<TextMeshPro>(points);
        return target.Set("m_Radius", 1f).Set("m_UseRadius", true).Set("m_UseRings", rings).Set("m_RingValues", new Vector3(100, 50, 10))
            .Set("m_PointValue", 7).Set("m_PointsTextPrefab", Add<PointsText>(points).Set("m_LifeTime", 0.5f));
    }

    /// <summary>
    /// Each call makes a fresh Character original and a clone at (x, y, 0). It reads the first
    /// points text after 0.6 s, or null if none was shown, then waits another 0.6 s, longer than
    /// the 0.5 s m_LifeTime given to the points text in Target.
    /// </summary>
    static string Drop(float x, float y = 1)
    {
        GameObject guy = Object.Instantiate(Character(), new Vector3(x, y, 0), Quaternion.identity);
        Step(30, 0.02f);
        PointsText points = Object.FindObjectOfType<PointsText>();
        string shown = points ? points.GetComponent<TMP_Text>().text : null;
        Step(30, 0.02f);
        return shown;
    }

    [Fact]
    public void TargetsScoreByRingAndMarkTheLanding()
    {
        Target target = null;
        Load(() => { Audio(new GameObject("Audio"), "VO_TargetHit", "AU_Clap", "AU_Cheer", "VO_MissedTarget"); target = Target(true); });
        Spawned.All.Clear();
        Step();
        // Drops farther from the centre score lower rings: 0.5 gives 100, 1.2 gives 50, 2.5 gives
        // 10, and 4 shows nothing and plays the missed line.
        Assert.Equal(new[] { "100", "50", "10", null }, new[] { 0.5f, 1.2f, 2.5f, 4f }.Select(x => Drop(x)));
        Assert.True(target.GetComponentInChildren<ParticleSystem>().isPlaying);
        Assert.Equal(1f, target.GetComponent<TargetBounce>().Get<List<Transform>>("m_Blocks")[0].localPosition.x, 3);
        // The landing marker takes on the target's scale of 3.
        Assert.Equal(Vector3.one * 3, Spawned.All.First(s => s.name == "Marker(Clone)").transform.localScale);
        Assert.Contains("VO_MissedTarget", Playing());

        // Starting only 0.7 above the pad, the guy lands within 0.2 s, when the clap or cheer must
        // already be playing; the hit line follows within another 1.2 s.
        Object.Instantiate(Character(), new Vector3(0.5f, 0.7f, 0), Quaternion.identity);
        Step(10, 0.02f);
        Assert.True(Playing().Contains("AU_Clap") || Playing().Contains("AU_Cheer"));
        Step(60, 0.02f);
        Assert.Contains("VO_TargetHit", Playing());
    }

    [Fact]
    public void CollectedAndSplineTargetsGoAway()
    {
        Target collect = null, spline = null;
        HelpText help = null;
        Load(() =>
        {
            Audio(new GameObject("Audio"));
            help = Add<HelpText>().Set("m_HelpTextPos", new GameObject("Anchor").transform);
            // Parented under the HelpText so that collecting it can be seen to clear the prompt.
            collect = Target(false, help.transform).Set("m_KillOnCollect", true);
            GameObject rail = new GameObject("Rail");
            Add<SKSplineAnimator>(rail);
            spline = Target(false, rail.transform).Set("m_UseSpline", true);
            spline.transform.position = new Vector3(20, 0, 0);
        });
        Step();
        help.DisplayText(new GameObject("Prompt"));
        // With rings off, a hit scores m_PointValue, 7.
        Assert.Equal("7", Drop(0));
        // Collecting hides the renderer at once and removes the prompt; the target object itself
        // is gone 0.2 s later.
        Assert.False(collect.GetComponent<Renderer>().enabled || help.m_HelpPrefab);
        Step(10, 0.02f);
        Assert.False(collect);
        Drop(20);
        // A drop onto the spline target at x = 20 removes it too.
        Assert.False(spline);
    }

    [Fact]
    public void GroundedCharactersNoLongerScore()
    {
        Load(() => { Audio(new GameObject("Audio")); Ground(); Target(false).transform.position = new Vector3(0, 3, 0); });
        Step();
        CollisionHandler onTarget = Object.Instantiate(Character(), new Vector3(0, 4, 0), Quaternion.identity).GetComponent<CollisionHandler>();
        CollisionHandler onGround = Object.Instantiate(Character(), new Vector3(5, 0.4f, 0), Quaternion.identity).GetComponent<CollisionHandler>();
        Step(30, 0.02f);
        Assert.Equal("7", Object.FindObjectOfType<PointsText>().GetComponent<TMP_Text>().text);
        // After 0.6 s, the guy that fell onto the target at y = 3 has scored but is not grounded,
        // while the one placed at the ground is grounded.
        Assert.Equal((false, true), (onTarget.m_OnGround, onGround.m_OnGround));
        Step(30, 0.02f);
        Assert.True(onTarget.m_OnGround);
        // A grounded guy is set just above the target; no points text after 0.2 s shows that it no
        // longer scores. The earlier text is past its 0.5 s lifetime by then.
        onGround.transform.position = new Vector3(0, 3.7f, 0);
        onGround.GetComponent<Rigidbody>().velocity = Vector3.zero;
        Step(10, 0.02f);
        Assert.Null(Object.FindObjectOfType<PointsText>());
    }

    [Fact]
    public void SpawnerSpawnsItsClumpsInTurn()
    {
        TargetSpawner spawner = null;
        GameObject splines = new GameObject("Splines");
        Load(() =>
        {
            GameObject onRail = Prefab("OnRail");
            Add<SKSplineAnimator>(onRail);
            Add<TargetClump>(onRail).m_UseSpline = true;
            onRail.GetComponent<TargetClump>().m_SplineIndex = 1;
            GameObject helped = Prefab("Helped");
            Add<HelpText>(helped).Set("m_HelpTextPos", helped.transform);
            TargetClump clump = Add<TargetClump>(helped);
            clump.m_UseHelp = true;
            clump.m_HelpPrefab = new GameObject("Prompt");
            spawner = Add<TargetSpawner>().Set("m_SpawnInterval", 1f);
            spawner.m_SpawnList = new[] { onRail.GetComponent<TargetClump>(), clump };
            splines = new GameObject("Splines");
            Child(splines.transform, "Left");
            Child(splines.transform, "Right");
        });
        Spawned.All.Clear();
        // Splines must be registered before SpawnInit so that m_SplineIndex can pick among them.
        spawner.RegisterSplines(splines);
        spawner.SpawnInit();
        Step(25, 0.1f);
        // In 2.5 s at one spawn per second, the list is walked in order and wraps back to OnRail.
        Assert.Equal(new[] { "OnRail(Clone)", "Helped(Clone)", "OnRail(Clone)" }, Spawned.All.Select(s => s.name));
        // m_SplineIndex 1 picks the second child, Right (Left is index 0).
        Assert.Equal("Right", Spawned.All[0].GetComponent<SKSplineAnimator>().SplineGameObject.name);
        // The clump's prompt is cloned into the spawned HelpText.
        Assert.Equal("Prompt(Clone)", Spawned.All[1].GetComponent<HelpText>().m_HelpPrefab.name);
        spawner.m_IsActive = false;
        Step(20, 0.1f);
        // Once m_IsActive is off, 2 more seconds spawn nothing new.
        Assert.Equal(3, Spawned.All.Count);
    }

    [Fact]
    public void BalloonsWhileEnabledAndObstaclesExplodeOnce()
    {
        Spawn_Balloons balloons = null;
        Rigidbody near = null, ragdoll = null, attachment = null;
        Load(() =>
        {
            balloons = Add<Spawn_Balloons>().Set("m_BalloonPrefab", Prefab("Balloon")).Set("m_SpawnInterval", 1f);
            balloons.enabled = false;
            LayerMask.DefineLayer(8, "RagDoll");
            ExplodingObstacle obstacle = Add<ExplodingObstacle>();
            Add<BoxCollider>(obstacle.gameObject);
            attachment = Add<Rigidbody>(Child(obstacle.transform, "Attachment"));
            attachment.isKinematic = true;
            obstacle.Set("m_Attachments", attachment.gameObject);
            near = Add<Rigidbody>();
            ragdoll = Add<Rigidbody>();
            foreach (Rigidbody body in new[] { near, ragdoll }) { body.useGravity = false; body.transform.position = new Vector3(2, 0, 0); Add<SphereCollider>(body.gameObject); }
            ragdoll.gameObject.layer = 8;
        });
        Spawned.All.Clear();
        Step(30, 0.1f);
        Assert.Empty(Spawned.All);
        balloons.enabled = true;
        Step(30, 0.1f);
        // Enabled for 3 s with a 1 s interval gives three balloons; the first 3 s while disabled
        // gave none.
        Assert.Equal(3, Spawned.All.Count);

        // Dropped from 1.2 onto the obstacle at the origin, the guy sets it off.
        Drop(0, 1.2f);
        Assert.False(Object.FindObjectOfType<ExplodingObstacle>());
        // The plain body at x = 2 is pushed away along +x, but the one on layer 8 (RagDoll) is
        // left still, and the attachment is destroyed with the obstacle.
        Assert.True(near.velocity.x > 0);
        Assert.Equal(Vector3.zero, ragdoll.velocity);
        Assert.False(attachment);
    }

    [Fact]
    public void MotionScriptsMoveSpinScrollAndPrompt()
    {
        Scroller own = null, global = null;
        FloatingMovement floating = null;
        RotateConstant self = null, world = null;
        UVScroller uv = null;
        HelpText help = null;
        Load(() =>
        {
            Add<EditorLogger>().m_GlobalSpeed = 2;
            global = Add<Scroller>().Set("m_Direction", Vector3.forward);
            own = Add<Scroller>().Set("m_Direction", Vector3.forward).Set("m_UseGlobalScroll", false).Set("m_ScrollSpeed", 1f);
            floating = Add<FloatingMovement>().Set("m_Amplitude", 1f);
            floating.transform.position = new Vector3(0, 0, 5);
            foreach (bool local in new[] { true, false })
            {
                RotateConstant spin = Add<RotateConstant>().Set("m_UseLocalAxis", local);
                spin.m_RotationSpeed = new Vector3(0, 90, 0);
                spin.transform.rotation = Quaternion.Euler(0, 0, 90);
                if (local) self = spin; else world = spin;
            }
            uv = Add<UVScroller>();
            Add<MeshRenderer>(uv.gameObject).sharedMaterial = new Material();
            help = Add<HelpText>().Set("m_HelpTextPos", Child(null, "Anchor").transform).Set("m_FaceCamera", true);
            help.transform.rotation = Quaternion.Euler(0, 45, 0);
        });
        // 50 steps of 0.02 s is one second of motion.
        Step(50, 0.02f);
        // The global scroller uses speed 2 from EditorLogger and moves 2 along z; the other uses
        // its own speed 1.
        Assert.Equal(2f, global.transform.position.z, 3);
        Assert.Equal(1f, own.transform.position.z, 3);
        // Floating movement leaves z at 5 but moves the object off its start in other axes.
        Assert.Equal(5f, floating.transform.position.z);
        Assert.True(floating.transform.position.magnitude > 5);
        // Both start turned 90° about z, so up is (-1, 0, 0). Spinning 90° about the local y,
        // which is that same up, leaves it unchanged. Spinning 90° about the world y turns (-1, 0,
        // 0) into (0, 0, 1).
        Assert.Equal(new Vector3(-1, 0, 0), self.transform.up);
        Assert.Equal(new Vector3(0, 0, 1), world.transform.up);
        // The UV offset stays zero until m_Scrolling is set; after 1 s of scrolling, the y offset
        // is 0.1.
        Assert.Equal(Vector2.zero, uv.GetComponent<Renderer>().material.GetTextureOffset("_MainTex"));
        uv.m_Scrolling = true;
        Step(10, 0.1f);
        Assert.Equal(0.1f, uv.GetComponent<Renderer>().material.GetTextureOffset("_MainTex").y, 3);

        help.DisplayText(new GameObject("Prompt"));
        help.Get<Transform>("m_HelpTextPos").position = new Vector3(1, 2, 3);
        Step();
        // With m_FaceCamera on, the prompt is unparented and has identity rotation, although the
        // HelpText is turned 45°. After a frame it sits at the anchor's new position.
        Assert.True(help.m_HelpPrefab.transform.parent == null && help.m_HelpPrefab.transform.rotation == Quaternion.identity);
        Assert.Equal(new Vector3(1, 2, 3), help.m_HelpPrefab.transform.position);
        help.RemoveText();
        Assert.False(help.m_HelpPrefab);
    }

    [Fact]
    public void VoiceLinesPlayByChance()
    {
        Load(() => Audio(new GameObject("Audio"), "A", "B"));
        // A fixed seed makes the chance rolls repeatable.
        Random.InitState(3);
        // Counts the lines started by 40 calls, then runs 120 frames before the next count.
        int Plays(float chance)
        {
            for (int i = 0; i < 40; i++) StaticFunctions.EventCall("A", chance, 0);
            int count = Playing().Length;
            Step(120);
            return count;
        }
        Assert.Equal((40, 40), (Plays(0), Plays(1)));
        Assert.InRange(Plays(0.5f), 5, 35);
        // The two-name overload plays from both A and B across 20 calls.
        for (int i = 0; i < 20; i++) StaticFunctions.EventCall("A", "B", 0, 0);
        Assert.Equal(new[] { "A", "B" }, Playing().Distinct().OrderBy(n => n));
    }
}
