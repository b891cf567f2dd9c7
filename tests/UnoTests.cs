/*
 * Exercises the Uno game components inside a scripted host: each test builds a scene through Load
 * and Add, advances frames with Step, and collects signal traffic in Listen lists before asserting
 * on them. Most components talk through named SignalManager signals, so tests drive behaviour by
 * emitting signals or faking input rather than calling methods directly. Wand input is faked with
 * TiltFive.Input and the Wand helper, and keyboard input with Input.SetKey. The SignalManager
 * singleton and Time.timeScale are shared across tests, so a test that freezes time sets the scale
 * back to 1 before it ends.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Uno;
using Xunit;
using static Host;
using Wand = TiltFive.Input.WandButton;

public class UnoTests
{
    [Fact]
    public void SignalsReachSubscribersUntilTheyUnsubscribe()
    {
        // The singleton outlives each test, so these signal names use a test. prefix that no other
        // test here emits.
        SignalManager signals = SignalManager.Instance;
        int plain = 0, typed = 0, once = 0;
        Action onPlain = () => plain++;
        Action<int> onTyped = v => typed += v;
        // onOnce is declared first so the lambda can name itself; it unsubscribes while its own
        // emit is running, which must be allowed and must keep the second emit from reaching it.
        Action onOnce = null;
        onOnce = () => { once++; signals.UnsubscribeToSignal("test.once", onOnce); };
        signals.SubscribeToSignal("test.plain", onPlain);
        signals.SubscribeToSignal("test.typed", onTyped);
        signals.SubscribeToSignal("test.once", onOnce);

        signals.EmitSignal("test.plain");
        // The typed signal passes its payload, so typed gains 5 from this single emit.
        signals.EmitSignal("test.typed", 5);
        signals.EmitSignal("test.once");
        signals.EmitSignal("test.once");
        // Emitting a signal that has no subscribers must not throw.
        signals.EmitSignal("test.nobody");
        signals.UnsubscribeToSignal("test.plain", onPlain);
        signals.UnsubscribeToSignal("test.typed", onTyped);
        // After unsubscribing, both emits reach nobody, so the totals stay at 1, 5 and 1.
        signals.EmitSignal("test.plain");
        signals.EmitSignal("test.typed", 5);

        Assert.Equal((1, 5, 1), (plain, typed, once));
    }

    /// <summary>
    /// Enumerable.Last with a predicate throws if no event with this id was ever heard.
    /// </summary>
    static InputEvent Last(System.Collections.Generic.List<InputEvent> events, InputEvent.eID id) => events.Last(e => e.id == id);
    /// <summary>
    /// The cast fails if the control behind this id is not a Button.
    /// </summary>
    static Button.eState State(System.Collections.Generic.List<InputEvent> events, InputEvent.eID id) => ((Button)Last(events, id).control).state;

    [Fact]
    public void WandInputReachesListenersAsInputEvents()
    {
        Load(() => Add<InputManager>());
        var events = Listen<InputEvent>("InputEvent");
        var pauses = Listen("PauseGame");

        var trigger = new System.Collections.Generic.List<Button.eState>();
        // Trace of the expected states: 0.5 presses, 0.5 again holds, 0.1 releases, 0.1 again
        // idles, 0.19 stays idle and 0.2 presses, so the press threshold lies above 0.19 and at or
        // below 0.2.
        foreach (float pull in new[] { 0.5f, 0.5f, 0.1f, 0.1f, 0.19f, 0.2f })
        {
            TiltFive.Input.SetTrigger(pull);
            Step();
            trigger.Add(State(events, InputEvent.eID.BUTTON_TRIGGER));
        }
        Assert.Equal(new[] { Button.eState.PRESSED, Button.eState.HELD, Button.eState.RELEASED, Button.eState.INACTIVE, Button.eState.INACTIVE, Button.eState.PRESSED }, trigger);
        InputControl pulled = Last(events, InputEvent.eID.BUTTON_TRIGGER).control;
        // cast returns the same object when the type matches, and for a wrong control type it is
        // expected to throw NotImplementedException rather than InvalidCastException.
        Assert.Same(pulled, InputControl.cast<Button>(pulled));
        Assert.Throws<NotImplementedException>(() => InputControl.cast<Joystick>(pulled));

        // The right bumper maps to BUTTON_1 and goes through PRESSED, HELD and RELEASED over three
        // frames.
        Wand(Wand.BUMPER_RIGHT, true);
        Step();
        Assert.Equal(Button.eState.PRESSED, State(events, InputEvent.eID.BUTTON_1));
        Step();
        Assert.Equal(Button.eState.HELD, State(events, InputEvent.eID.BUTTON_1));
        Wand(Wand.BUMPER_RIGHT, false);
        Step();
        Assert.Equal(Button.eState.RELEASED, State(events, InputEvent.eID.BUTTON_1));

        // Tilt and stick click are set before a single frame, so one frame must report the exact
        // axis and the BUTTON_LEFT_THUMB press, while START stays idle and nothing pauses.
        TiltFive.Input.SetStickTilt(new Vector2(0.3f, -0.7f));
        Wand(Wand.STICK_CLICK, true);
        Step();
        Assert.Equal(new Vector2(0.3f, -0.7f), ((Joystick)Last(events, InputEvent.eID.JOYSTICK).control).axis);
        Assert.Equal(Button.eState.PRESSED, State(events, InputEvent.eID.BUTTON_LEFT_THUMB));
        Assert.Equal(Button.eState.INACTIVE, State(events, InputEvent.eID.BUTTON_START));
        Assert.Empty(pauses);

        // Only the center button raises PauseGame, once on its first frame.
        Wand(Wand.CENTER, true);
        Step();
        Assert.Single(pauses);
    }

    [Fact]
    public void PauseAndUnpauseMoveAppStateAndTimeScale()
    {
        AppManager app = null;
        Load(() => app = Add<AppManager>());
        SignalManager.Instance.EmitSignal("PauseGame");
        Assert.Equal((AppManager.eState.PAUSED, 0f), (app.state, Time.timeScale));
        // A second pause or unpause must leave state and time scale unchanged; the test ends at
        // time scale 1 so later tests run unfrozen.
        SignalManager.Instance.EmitSignal("PauseGame");
        Assert.Equal((AppManager.eState.PAUSED, 0f), (app.state, Time.timeScale));
        SignalManager.Instance.EmitSignal("UnpauseGame");
        Assert.Equal((AppManager.eState.ACTIVE, 1f), (app.state, Time.timeScale));
        SignalManager.Instance.EmitSignal("UnpauseGame");
        Assert.Equal((AppManager.eState.ACTIVE, 1f), (app.state, Time.timeScale));
    }

    [Fact]
    public void AppDataLoadsSavesAndGatesTheDebugKeys()
    {
        AppManager app = null;
        Load(() => app = Add<AppManager>());
        // Freshly loaded data is expected to carry the name App with debug off.
        Assert.Equal(("App", false), (app.data.name, app.data.debug));

        var score = Listen<int>("AddToScore");
        var counter = Listen<float>("AddCounter");
        var stop = Listen("StopCounter");
        var end = Listen("EndCounter");
        KeyCode[] keys = { KeyCode.Plus, KeyCode.Minus, KeyCode.Alpha0, KeyCode.Alpha9, KeyCode.Alpha7, KeyCode.O };
        // Each key is held for one frame and released for one frame so every key counts as a new
        // press.
        void PressAll()
        {
            foreach (KeyCode key in keys)
            {
                Input.SetKey(key, true);
                Step();
                Input.SetKey(key, false);
                Step();
            }
        }
        PressAll();
        // All four lists are joined into one sequence, with values mapped to int only to unify
        // their types, so one Empty check proves none of the keys acted while debug is off.
        Assert.Empty(score.Concat(counter.Select(c => (int)c)).Concat(stop.Concat(end).Select(s => 0)));

        app.data.debug = true;
        // With debug on, the six keys must yield exactly two score changes, two counter changes,
        // one stop and one end.
        PressAll();
        Assert.Equal(new[] { 50, -50 }, score);
        Assert.Equal(new[] { 1f, -1f }, counter);
        Assert.Equal((1, 1), (stop.Count, end.Count));

        app.data.name = "Saved";
        // SaveData writes Uno/Data/App.json under the streaming assets path; reading it back with
        // JsonUtility checks that the changed name round-trips.
        app.SaveData();
        string saved = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "Uno/Data/App.json"));
        Assert.Equal("Saved", JsonUtility.FromJson<AppManager.AppData>(saved).name);
    }

    [Fact]
    public void ServiceLocatorKeepsTheManagersThatReportedAcrossScenes()
    {
        ServiceLocator first = null, second = null;
        Load(() =>
        {
            GameObject globals = new GameObject("Globals");
            first = Add<ServiceLocator>(globals);
            Add<InputManager>(globals);
            Audio(globals);
            Add<AppManager>();
        });
        // One frame runs before lookup; only managers on the locator's Globals object are expected
        // to be found, not the AppManager on its own object.
        Step();
        InputManager input = first.GetManager<InputManager>();
        Assert.NotNull(input);
        Assert.NotNull(first.GetManager<AudioManager>());
        Assert.Null(first.GetManager<AppManager>());

        SceneManager.RegisterScene("Next", () =>
        {
            GameObject globals = new GameObject("Globals");
            second = Add<ServiceLocator>(globals);
            Add<InputManager>(globals);
        });
        // The new scene brings its own Globals; afterwards the first locator survives and stays
        // Inst, the second is destroyed, and the original InputManager instance is still the one
        // returned.
        SceneManager.LoadScene("Next");
        Step();
        Assert.True(first && ServiceLocator.Inst == first && !second);
        Assert.Same(input, first.GetManager<InputManager>());
    }

    [Fact]
    public void InstructionsPageAndExit()
    {
        Instructions instructions = null;
        GameObject inset = null;
        Load(() =>
        {
            Audio(new GameObject("Audio"), "Instructions");
            Add<InputManager>();
            inset = new GameObject("Inset");
            inset.SetActive(false);
            GameObject[] pages = { Child(inset.transform, "Directions"), Child(inset.transform, "Controls") };
            // The inset starts inactive and holds the two pages, Directions then Controls.
            Add<InstructionsInset>(inset).Set("m_pages", pages);
            GameObject screen = new GameObject("Instructions");
            Add<Animator>(screen);
            instructions = Add<Instructions>(screen).Set("insetPrefab", inset).Set("m_instructionInsetLocation", Child(screen.transform, "Anchor").transform);
        });
        var timerAnim = Listen("kTimerAnim");
        Step();
        Animator animator = instructions.GetComponent<Animator>();
        // Pages are read from the inset found under the screen, not from the root-level Inset
        // built above.
        GameObject[] shown = instructions.GetComponentInChildren<InstructionsInset>().Get<GameObject[]>("m_pages");
        Assert.Equal(new[] { "DirectionsON" }, animator.firedTriggers);

        // Each paging step first puts the animator in the matching idle state.
        animator.Play("DirectionsIdle");
        Wand(Wand.BUMPER_RIGHT, true);
        Step();
        Wand(Wand.BUMPER_RIGHT, false);
        Assert.Contains("DirectionsToControls", animator.firedTriggers);
        // Paging right shows the Controls page and hides the Directions page.
        Assert.True(shown[1].activeSelf && !shown[0].activeSelf);

        animator.Play("ControlsIdle");
        TiltFive.Input.SetStickTilt(new Vector2(-0.5f, 0));
        // Holding the stick left over three frames fires ControlsToDirections only once; the stick
        // must return to zero before it fires again.
        Step(3);
        Assert.Single(animator.firedTriggers, "ControlsToDirections");
        TiltFive.Input.SetStickTilt(Vector2.zero);
        Step();
        TiltFive.Input.SetStickTilt(new Vector2(-0.5f, 0));
        Step();
        Assert.Equal(2, animator.firedTriggers.Count(t => t == "ControlsToDirections"));
        Assert.True(shown[1].activeSelf);

        // DoneInstructions emits kTimerAnim once.
        instructions.DoneInstructions();
        Assert.Single(timerAnim);

        // Both stick click and left bumper must exit and stop the VO sound started just before.
        foreach (Wand exit in new[] { Wand.STICK_CLICK, Wand.BUMPER_LEFT })
        {
            AudioManager.Instance.PlaySoundChannel("Instructions", AudioManager.eChannel.VO, AudioManager.ePriority.FORCE);
            animator.firedTriggers.Clear();
            Wand(exit, true);
            Step();
            Wand(exit, false);
            Assert.Contains("Exit", animator.firedTriggers);
            Assert.Empty(Playing());
        }

        SignalManager.Instance.EmitSignal("kHideInstructions");
        // After kHideInstructions, another DoneInstructions emits no further kTimerAnim.
        instructions.DoneInstructions();
        Assert.Single(timerAnim);

        animator.firedTriggers.Clear();
        // A full trigger pull also exits, even after the hide signal.
        TiltFive.Input.SetTrigger(1);
        Step();
        Assert.Contains("Exit", animator.firedTriggers);

        // A screen with no inset, hidden by a fade before its first frame, still pages and exits.
        Load(() =>
        {
            Globals();
            instructions = Add<Instructions>(Add<Animator>().gameObject);
        });
        SignalManager.Instance.EmitSignal("kHideInstructions");
        animator = instructions.GetComponent<Animator>();
        animator.Play("DirectionsIdle");
        Wand(Wand.BUMPER_RIGHT, true);
        Step();
        // The hide before the first frame fires Exit first, yet start-up still fires DirectionsON,
        // and paging still works without an inset.
        Assert.Equal(new[] { "Exit", "DirectionsON", "DirectionsToControls" }, animator.firedTriggers);
    }

    [Fact]
    public void TimerCountsDownAndEndsTheGameOnce()
    {
        Timer timer = null;
        Load(() => timer = Add<Timer>().Set("m_time", 10f));
        var up = Listen("TimerUp");
        var over = Listen("GameOver");
        var start = Listen("StartGame");
        SignalManager signals = SignalManager.Instance;

        signals.EmitSignal("kTimerAnim");
        Assert.Single(start);
        signals.EmitSignal("StartTimer");
        // Ten frames of 0.1 s use 1 of the 10 s, giving a ratio of 0.9; adding 0.5 s raises it to
        // 9.5 / 10 = 0.95.
        Step(10, 0.1f);
        Assert.Equal(0.9f, timer.timeRatio, 3);
        signals.EmitSignal("AddCounter", 0.5f);
        Assert.Equal(0.95f, timer.timeRatio, 3);
        // Neither frames at time scale 0 nor frames after StopCounter may change the ratio.
        Time.timeScale = 0;
        Step(10, 0.1f);
        Time.timeScale = 1;
        signals.EmitSignal("StopCounter");
        Step(10, 0.1f);
        Assert.Equal(0.95f, timer.timeRatio, 3);

        // EndCounter drops the ratio to 0 and raises TimerUp and GameOver once each.
        signals.EmitSignal("EndCounter");
        Assert.Equal((0f, 1, 1), (timer.timeRatio, up.Count, over.Count));

        signals.EmitSignal("StartTimer");
        Assert.Equal(1f, timer.timeRatio);
        // StartTimer refills to 1; 120 frames of 0.1 s are 12 s, past the 10 s limit, yet each end
        // signal is raised only once more.
        Step(120, 0.1f);
        Assert.Equal((0f, 2, 2), (timer.timeRatio, up.Count, over.Count));
    }

    [Fact]
    public void AudioPlaysOnChannelsByPriority()
    {
        Load(() => Audio(new GameObject("Audio"), "Low", "High"));
        AudioManager audio = AudioManager.Instance;
        audio.PlaySoundChannel("High", AudioManager.eChannel.VO, AudioManager.ePriority.FORCE, 100);
        // A LOW request must not interrupt the forced sound on the same channel.
        audio.PlaySoundChannel("Low", AudioManager.eChannel.VO, AudioManager.ePriority.LOW, 50);
        Assert.Equal(new[] { "High" }, Playing());
        audio.PlaySoundChannel("Low", AudioManager.eChannel.VO, AudioManager.ePriority.FORCE, 50);
        Assert.Equal(new[] { "Low" }, Playing());
        // This LOW request is expected to replace the playing sound, unlike the earlier one; it
        // differs only in the clip and the last argument.
        audio.PlaySoundChannel("High", AudioManager.eChannel.VO, AudioManager.ePriority.LOW, 100);
        Assert.Equal(new[] { "High" }, Playing());
        audio.StopChannel(AudioManager.eChannel.VO);
        Assert.Empty(Playing());

        audio.PlaySound("Low", 1, null, 0.5f);
        // After 0.4 s nothing plays and after 0.6 s the sound has started, consistent with its 0.5
        // argument.
        Step(4, 0.1f);
        Assert.Empty(Playing());
        Step(2, 0.1f);
        Assert.Equal(new[] { "Low" }, Playing());

        // A missing clip only logs a warning and leaves the current sound playing.
        string log = Console(() => audio.PlaySoundChannel("Missing", AudioManager.eChannel.VO, AudioManager.ePriority.FORCE));
        Assert.Contains("Warning", log);
        Assert.Equal(new[] { "Low" }, Playing());
    }

    [Fact]
    public void DiscAndSquareMapping()
    {
        Vector2 square = default, disc = default;
        // On an axis the vector is unchanged; (0.6, 0.8) has length 1 and largest component 0.8,
        // so it is scaled by 1 / 0.8 = 1.25 to (0.75, 1). SquareToDisc reverses this.
        InputUtility.DiscToSquare(new Vector2(0, 0.5f), ref square);
        Assert.Equal(new Vector2(0, 0.5f), square);
        InputUtility.DiscToSquare(new Vector2(0.6f, 0.8f), ref square);
        Assert.Equal(new Vector2(0.75f, 1f), square);
        InputUtility.SquareToDisc(square, ref disc);
        Assert.Equal(new Vector2(0.6f, 0.8f), disc);
    }

    [Fact]
    public void FlashRendererBlinksAndTrailsOutliveTheirSpell()
    {
        MeshRenderer flash = null;
        GameObject spell = null;
        Load(() =>
        {
            flash = Add<MeshRenderer>();
            Add<FlashRenderer>(flash.gameObject).Set("m_timeOn", 0.5f).Set("m_timeOff", 0.25f);
            spell = new GameObject("Spell");
            Add<DetachTrailOnDestroy>(spell);
            Add<TrailRenderer>(Child(spell.transform, "Trail"));
        });
        // With 0.5 s on and 0.25 s off, the renderer is on at 0.1 s, off at 0.6 s and on again at
        // 0.9 s, into the second cycle.
        Step(1, 0.1f);
        Assert.True(flash.enabled);
        Step(5, 0.1f);
        Assert.False(flash.enabled);
        Step(3, 0.1f);
        Assert.True(flash.enabled);

        TrailRenderer trail = spell.GetComponentInChildren<TrailRenderer>();
        // Destroying the spell must leave the trail alive, unparented and set to autodestruct.
        UnityEngine.Object.Destroy(spell);
        Assert.True(trail && trail.autodestruct && trail.transform.parent == null);
    }

    [Fact]
    public void TurntableTurnsWithTheStickWhileEnabled()
    {
        Turntable table = null;
        Load(() => { Add<InputManager>(); table = Add<Turntable>(); });
        TiltFive.Input.SetStickTilt(new Vector2(1, 0));
        // Full right tilt for 1 s turns the table 90 degrees; once disabled, the same input turns
        // it no further.
        Step(10, 0.1f);
        Assert.Equal(90f, table.transform.eulerAngles.y, 1);
        table.enabled = false;
        Step(10, 0.1f);
        Assert.Equal(90f, table.transform.eulerAngles.y, 1);
    }
}
