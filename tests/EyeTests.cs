/*
 * Drives the photo-hunt minigame through its whole round, from the opening fade to the exit
 * signal. Small builders make a suspect prefab, spawn points, spawners and levels, and Game wires
 * them into a PhotoTargetManager with its camera, timers and text. Each test builds its scene
 * inside Load, steps frames with Step, and checks the signals, playing clips and component state
 * that result. Further tests cover the spawners' choice of distinct points, the random sampler,
 * the photo reactions, the skydiving target and a spline animator that waits for a delay.
 */
using System.Collections.Generic;
using System.Linq;
using CustomLorvavioScript;
using Framework;
using PrivateEye;
using SplineKitPro;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Uno;
using Xunit;
using static Host;

public class EyeTests
{
    /// <summary>
    /// Builds an inactive suspect object with a PhotoTarget whose preview texture is named
    /// "Preview", plus a collider, an Animator and an AnimationController; levels hand this object
    /// to a spawner as its only prefab.
    /// </summary>
    static GameObject Suspect(string animation = "")
    {
        GameObject suspect = new GameObject("Suspect");
        suspect.SetActive(false);
        Add<PhotoTarget>(suspect).Set("m_previewTexture", new Texture { name = "Preview" });
        Add<BoxCollider>(suspect);
        Add<Animator>(suspect);
        Add<AnimationController>(suspect);
        return suspect;
    }

    /// <summary>
    /// Places a spawn point at (x, 0, 5) under parent, which may be null. Its single state lifts a
    /// spawned target one unit up, turns it 90 degrees about y and names the animation to play.
    /// </summary>
    static SpawnPoint Point(Transform parent, float x, string animation = "")
    {
        SpawnPoint point = Add<SpawnPoint>(Child(parent, "Point"));
        point.transform.position = new Vector3(x, 0, 5);
        return point.Set("m_states", new[] { new SpawnPoint.SpawnState { positionOffset = Vector3.up, rotationOffset = new Vector3(0, 90, 0), animation = animation } });
    }

    /// <summary>
    /// The selector holds just one prefab, so every spawn picks that object; min and max go
    /// straight into the spawn-count fields.
    /// </summary>
    static T Spawner<T>(int min, int max, GameObject prefab) where T : Spawner
    {
        RandomObjectSelector selection = new RandomObjectSelector().Set("m_objects", new[] { prefab });
        return Add<T>().Set("m_selection", selection).Set("m_minSpawns", min).Set("m_maxSpawns", max);
    }

    /// <summary>
    /// A level is a time limit in seconds, the number of targets to photograph and the spawners
    /// that supply them.
    /// </summary>
    static PhotoTargetManager.Level Level(float time, int targets, params Spawner[] spawners) =>
        new PhotoTargetManager.Level().Set("m_timeLimit", time).Set("m_targetCount", targets).Set("m_spawners", spawners);

    /// <summary>
    /// Registers the clips the round plays, a fade with a blocking image and the turntable, then
    /// wires a manager to a camera, a phone holder, a preview display under a display root, a
    /// pointer and three text fields.
    /// </summary>
    static PhotoTargetManager Game(params PhotoTargetManager.Level[] levels)
    {
        Globals("Instructions", "PE_NewTarget", "PE_SpecialTarget", "PostGame", "PrivateEye_Commentary_General");
        Add<FadeManager>().blockingImage = Add<Image>();
        Add<Turntable>();
        PhotoTargetManager manager = Add<PhotoTargetManager>();
        Transform root = new GameObject("Display root").transform;
        MeshRenderer display = Add<MeshRenderer>(Child(root, "Display"));
        display.sharedMaterial = new Material();
        manager.Set("m_levels", levels).Set("m_camera", Add<PhotoCamera>()).Set("m_phoneHolder", Add<FollowCamera>())
            .Set("m_previewDisplay", display).Set("m_displayRoot", root).Set("pointer", new GameObject("Pointer"))
            .Set("m_timerDisplay", Add<TextMeshPro>()).Set("m_tutorialText", Add<TextMeshPro>()).Set("m_specialText", Add<TextMeshPro>())
            .Set("m_startOffset", Vector3.up).Set("m_moveTime", 0.5f);
        // The overall game timer runs for 20 seconds; the photo tests read its timeRatio to follow
        // how far the round has gone.
        manager.m_GameTimer = Add<Timer>().Set("m_time", 20f);
        manager.instructions = new GameObject("Instructions");
        manager.instructions.SetActive(false);
        // The phone holder starts hidden; the flow test expects it shown once play begins.
        manager.Get<FollowCamera>("m_phoneHolder").gameObject.SetActive(false);
        return manager;
    }

    /// <summary>
    /// Reads a private manager field by name so the asserts can reach the parts Game wired in.
    /// </summary>
    static T Part<T>(PhotoTargetManager m, string field) => m.Get<T>(field);

    [Fact]
    public void GameFlowFromFadeToExit()
    {
        PhotoTargetManager game = null;
        // One level of 5 seconds with one target, spawned from one suspect at a single point at x
        // = 0.
        Load(() => game = Game(Level(5, 1, Spawner<PointSpawner>(1, 2, Suspect()).Set("m_SpawnPoints", new[] { Point(null, 0) }))));
        var exit = Listen("ExitGame");
        Step();
        Transform root = Part<Transform>(game, "m_displayRoot");
        // After the first frame nothing of play is visible yet: the turntable is off and the
        // display, pointer and camera are hidden.
        Assert.False(Turntable.instance.enabled || root.gameObject.activeSelf || Part<GameObject>(game, "pointer").activeSelf || Part<PhotoCamera>(game, "m_camera").gameObject.activeSelf);
        // Twenty steps later the instructions are up and their clip is the only one playing.
        Step(20);
        Assert.True(game.instructions.activeSelf);
        Assert.Equal(new[] { "Instructions" }, Playing());

        // The kTimerAnim signal starts play; within 40 steps every play part is shown and the
        // display root has moved from its start offset of Vector3.up back to zero.
        SignalManager.Instance.EmitSignal("kTimerAnim");
        Step(40);
        Assert.True(Turntable.instance.enabled && root.gameObject.activeSelf && Part<FollowCamera>(game, "m_phoneHolder").gameObject.activeSelf && Part<PhotoCamera>(game, "m_camera").gameObject.activeSelf);
        Assert.Equal(Vector3.zero, root.localPosition);
        Assert.Equal(game.currentTarget.previewTexture, Part<MeshRenderer>(game, "m_previewDisplay").material.GetTexture("_MainTex"));
        // The level's 5-second timer has run less than a second, and the game timer has begun to
        // run down.
        Assert.True(game.timer > 4 && game.m_GameTimer.timeRatio < 1);
        Assert.Contains("PE_NewTarget", Playing());

        SignalManager.Instance.EmitSignal("GameOver");
        Step(2);
        // Within two frames of GameOver the camera and phone holder are destroyed, so Unity's
        // overloaded bool test on them is false.
        Assert.False(Part<PhotoCamera>(game, "m_camera") || Part<FollowCamera>(game, "m_phoneHolder"));
        // ExitGame must not come within seven seconds of GameOver (70 steps of 0.1 s) and must
        // come exactly once by eight.
        Step(70, 0.1f);
        Assert.Empty(exit);
        Step(10, 0.1f);
        Assert.Single(exit);

        // A manager with no levels at all answers StartGame with GameOver at once, inside the emit
        // call and without a step.
        Load(() => game = Game());
        var over = Listen("GameOver");
        Step();
        SignalManager.Instance.EmitSignal("StartGame");
        Assert.Single(over);
    }

    [Fact]
    public void PhotosAreTakenOfTheCurrentTargetAndLevelsMoveOn()
    {
        PhotoTargetManager game = null;
        Load(() =>
        {
            GameObject spots = new GameObject("Spots"), suspect = Suspect();
            Add<PhotoReactSpline>(suspect);
            SpawnPoint[] rails = { Point(spots.transform, -3), Point(spots.transform, 3) };
            foreach (SpawnPoint rail in rails) Add<SKSplineAnimator>(rail.gameObject);
            // Level one lasts 2 seconds and needs 2 photos from two points on spline rails at x =
            // -3 and 3; level two has one point at x = 0, which later identifies the switch to
            // level two.
            game = Game(Level(2, 2, Spawner<PointSpawner>(2, 3, suspect).Set("m_SpawnPoints", rails)),
                        Level(10, 1, Spawner<PointSpawner>(1, 2, Suspect()).Set("m_SpawnPoints", new[] { Point(spots.transform, 0) })));
        });
        var timerUp = new List<int>();
        Step();
        // Counts PhotoTimerUp events, which fire when the time for one target runs out.
        game.PhotoTimerUp += () => timerUp.Add(1);
        SignalManager.Instance.EmitSignal("StartGame");
        PhotoCamera camera = Part<PhotoCamera>(game, "m_camera");
        Step();

        PhotoTarget first = game.currentTarget;
        // Aiming just above the target's position keeps it in the camera's view.
        camera.transform.LookAt(first.transform.position + Vector3.up * 0.1f);
        Step(30);
        SKSplineAnimator spline = first.GetComponentInParent<SKSplineAnimator>();
        // While the camera holds a target its spline animator is paused.
        Assert.True(camera.targetFound && !spline.enabled);
        float held = game.timer;
        Step(20);
        // Twenty more steps leave the level timer exactly where it was, so time stands still while
        // a photo is taken.
        Assert.Equal(held, game.timer);
        Step(20);
        // Once the photo completes, the spline moves again, the next target is chosen and the
        // level timer is back between 1.5 and its full 2 seconds.
        Assert.True(!camera.targetFound && spline.enabled);
        Assert.NotSame(first, game.currentTarget);
        Assert.InRange(game.timer, 1.5f, 2f);

        // Pointing straight up looks away from every target, so the 2 seconds can only run out.
        camera.transform.rotation = Quaternion.Euler(-90, 0, 0);
        PhotoTarget second = game.currentTarget;
        // The timeout fires once and moves play to level two, whose only spawn point sits at x =
        // 0.
        Step(130);
        Assert.Single(timerUp);
        Assert.NotSame(second, game.currentTarget);
        Assert.Equal(0f, game.currentTarget.transform.parent.position.x);

        // A negative score leaves the current target and level unchanged.
        SignalManager.Instance.EmitSignal("AddToScore", -50);
        Assert.Equal(0f, game.currentTarget.transform.parent.position.x);
        // Steps until half of the game timer is used, failing after 600 frames so a stalled timer
        // cannot loop forever.
        for (int frames = 0; game.m_GameTimer.timeRatio > 0.5f; frames++)
        {
            Assert.True(frames < 600, "the game timer stalled");
            Step();
        }
        Step();
        // Passing the halfway mark starts the general commentary as the only clip playing, and 90
        // steps later it has stopped.
        Assert.Single(Playing(), "PrivateEye_Commentary_General");
        Step(90);
        Assert.DoesNotContain("PrivateEye_Commentary_General", Playing());

        // The last photo ends the levels before the time runs out: the round is ended once.
        var over = Listen("GameOver");
        var exit = Listen("ExitGame");
        SignalManager.Instance.EmitSignal("AddToScore", 100);
        Step(170, 0.1f);
        Assert.Equal((1, 1), (over.Count, exit.Count));
    }

    [Fact]
    public void SpawnersPlaceTargetsAtDistinctPointsInTheirStates()
    {
        PointSpawner point = null;
        ParentSpawner parent = null;
        GroupSpawner grouped = null;
        MetaSpawner meta = null;
        PointSpawner[] subs = null;
        SpawnGroup group = null;
        Load(() =>
        {
            // Four spawner kinds are built side by side: point-list, child points of the spawner,
            // a SpawnGroup capped at 2, and a meta spawner over two sub-spawners with two points
            // each.
            point = Spawner<PointSpawner>(2, 4, Suspect("Idle"));
            point.Set("m_SpawnPoints", Enumerable.Range(0, 4).Select(i => Point(null, i, "Idle")).ToArray());
            parent = Spawner<ParentSpawner>(3, 4, Suspect());
            for (int i = 0; i < 3; i++) Point(parent.transform, i);
            group = Add<SpawnGroup>().Set("m_maxSpawns", 2);
            for (int i = 0; i < 3; i++) Point(group.transform, i);
            grouped = Spawner<GroupSpawner>(2, 3, Suspect()).Set("m_groups", new[] { group });
            subs = new[] { 0, 1 }.Select(i => Spawner<PointSpawner>(1, 2, Suspect()).Set("m_SpawnPoints", new[] { Point(null, i), Point(null, i + 5) })).ToArray();
            meta = Spawner<MetaSpawner>(2, 3, Suspect()).Set("m_spawners", subs);
        });
        Step(2);
        foreach (Spawner s in new Spawner[] { point, parent, grouped, meta })
        {
            // For each spawner, the points holding a spawned target must all differ and number
            // exactly the remaining count.
            SpawnPoint[] used = s.Get<SpawnPoint[]>("m_spawnPoints").Where(p => p.GetComponentInChildren<PhotoTarget>()).ToArray();
            Assert.Equal(s.remaining, used.Distinct().Count());
        }
        // With min 2 and max 4 the count lands in 2..3, so the upper bound is exclusive.
        Assert.InRange(point.remaining, 2, 3);
        Assert.Equal(2, group.spawnPoints.Distinct().Count());
        PhotoTarget spawned = point.Get<PhotoTarget[]>("m_targets")[0];
        // The spawned target takes the state's animation, plays it, and sits at the state's
        // positionOffset of one unit up.
        Assert.Equal(("Idle", true, Vector3.up), (spawned.animationState, spawned.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Idle"), spawned.transform.localPosition));
        Assert.Equal(90f, spawned.transform.localEulerAngles.y, 1);

        int count = point.remaining;
        // Handing out all remaining targets gives distinct objects and empties the count.
        PhotoTarget[] handed = Enumerable.Range(0, count).Select(_ => point.GetNewTarget()).ToArray();
        Assert.Equal(count, handed.Distinct().Count());
        Assert.Equal(0, point.remaining);
        // Of the four points, 4 - count are still open; each call must return an unoccupied one,
        // and after that none is left.
        for (int i = count; i < 4; i++)
        {
            SpawnPoint open = point.GetOpenSpawnPoint();
            Assert.True(open && !open.GetComponentInChildren<PhotoTarget>());
        }
        Assert.Null(point.GetOpenSpawnPoint());
        // Neither sub-spawner under the meta spawner may report an open point.
        Assert.Null(subs[0].GetOpenSpawnPoint() ?? subs[1].GetOpenSpawnPoint());
    }

    [Fact]
    public void RandomSamplerDrawsEachValueOnce()
    {
        // Drawing 5 values from RandomSampler(3, 8) must give 3 through 7 once each in some order,
        // so 8 is excluded and the pool ends empty.
        RandomSampler sampler = new RandomSampler(3, 8);
        int[] drawn = Enumerable.Range(0, 5).Select(_ => sampler.Next()).ToArray();
        Assert.Equal(new[] { 3, 4, 5, 6, 7 }, drawn.OrderBy(v => v));
        Assert.Equal(0, sampler.sizeRemaining);
    }

    [Fact]
    public void PunchAndShakePlayWhenThePhotoEnds()
    {
        PhotoTarget punched = null, shaken = null;
        Load(() =>
        {
            punched = Add<PhotoTarget>();
            Add<PhotoReactPunch>(punched.gameObject).Set("m_duration", 0.5f).Set("m_positionOffset", Vector3.up);
            shaken = Add<PhotoTarget>();
            Add<PhotoReactShake>(shaken.gameObject).Set("m_duration", 0.5f).Set("m_shakePosStrength", Vector3.one);
        });
        Step();
        PhotoTarget[] targets = { punched, shaken };
        // The start reaction must leave both targets at the origin for three steps.
        foreach (PhotoTarget t in targets) t.PlayStartReaction();
        Step(3);
        Assert.Equal((Vector3.zero, Vector3.zero), (punched.transform.position, shaken.transform.position));
        // The end reaction is the one that moves them: punch by its position offset, shake by its
        // strength.
        foreach (PhotoTarget t in targets) t.PlayEndReaction();
        Step(3);
        Assert.NotEqual(Vector3.zero, punched.transform.position);
        Assert.NotEqual(Vector3.zero, shaken.transform.position);
    }

    [Fact]
    public void SkydiverOpensDetachesFallsAndLands()
    {
        PhotoTargetManager game = null;
        Load(() =>
        {
            SpawnPoint rail = Point(new GameObject("World").transform, 0);
            rail.transform.position = new Vector3(0, 5, 5);
            Add<SKSplineAnimator>(rail.gameObject).enabled = false;
            GameObject diver = Suspect();
            // Marking the target special makes StartGame show the special text.
            diver.GetComponent<PhotoTarget>().Set("m_special", true);
            // The chute is a kinematic child body until the diver opens and detaches it.
            Rigidbody chute = Add<Rigidbody>(Child(diver.transform, "Chute"));
            chute.isKinematic = true;
            Add<SkydiverController>(diver).Set("m_fallSpeed", 2f).Set("m_parachuteFloatTime", 1f).Set("m_parachute", chute);
            game = Game(Level(5, 1, Spawner<PointSpawner>(1, 2, diver).Set("m_SpawnPoints", new[] { rail })));
            // A unit box centred at y = -0.5 gives ground whose top face is at y = 0, under the
            // diver's rail at x = 0, z = 5.
            Add<BoxCollider>().transform.position = new Vector3(0, -0.5f, 5);
        });
        Step();
        PhotoTarget target = Object.FindObjectOfType<SkydiverController>().GetComponent<PhotoTarget>();
        Rigidbody chute = target.GetComponentInChildren<Rigidbody>(true);
        Animator animator = target.GetComponent<Animator>();
        Assert.False(chute.gameObject.activeSelf);
        SignalManager.Instance.EmitSignal("StartGame");
        // StartGame sets the special text, shows the chute, starts the rail's spline and puts the
        // animator in Parachute, all within the emit call.
        Assert.Equal("SPECIAL TARGET!", Part<TMP_Text>(game, "m_specialText").text);
        Assert.True(chute.gameObject.activeSelf && target.GetComponentInParent<SKSplineAnimator>().enabled);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Parachute"));

        // The end reaction is called twice; the asserts expect FlyReact and a chute that is
        // unparented and no longer kinematic.
        target.PlayEndReaction();
        target.PlayEndReaction();
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("FlyReact"));
        Assert.True(chute.transform.parent == null && !chute.isKinematic);
        // After 1.4 seconds, past the 1-second float time, the diver falls and the chute is
        // destroyed.
        Step(70, 0.02f);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Fall"));
        Assert.False(chute);
        // A further 2.8 seconds brings the Land state, and 0.4 seconds more leaves the diver at
        // the ground's top, y = 0, within two decimals.
        Step(140, 0.02f);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Land"));
        Step(20, 0.02f);
        Assert.Equal(0f, target.transform.position.y, 2);

        // At x = 50 there is no ground below, and the asserts expect the height to stay at 5 after
        // 1.2 seconds of Fall.
        target.transform.position = new Vector3(50, 5, 0);
        target.GetComponent<SkydiverController>().Fall();
        Step(60, 0.02f);
        Assert.Equal(5f, target.transform.position.y);
    }

    [Fact]
    public void SplineWaitsForTheGameAndItsDelay()
    {
        SKSplineAnimator spline = null;
        Load(() => { spline = Add<SKSplineAnimator>(); Add<StartSplineAnimatorDelayed>(spline.gameObject).Set("m_delay", 1f); });
        // Before StartGame the spline stays off no matter how long the frames run.
        Step(10, 0.1f);
        Assert.False(spline.enabled);
        SignalManager.Instance.EmitSignal("StartGame");
        // With a 1-second delay, 0.9 seconds after StartGame is still too early and 1.1 seconds is
        // late enough.
        Step(9, 0.1f);
        Assert.False(spline.enabled);
        Step(2, 0.1f);
        Assert.True(spline.enabled);
    }
}
