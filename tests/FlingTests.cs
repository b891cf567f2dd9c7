/*
 * Tests the space minigame's push-pop followers and a PlayMaker fishing action. Follower builds a
 * floating push-pop with an animator, physics body, collider and a child tether line; Ball builds
 * the player ball under a PopController. Moving the ball near a follower makes it join and trail
 * the ball, wand trigger input makes it spin, and a landing flag sends it off. Animator state
 * names are the main evidence for each phase.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using SpaceFling;
using TheDrop;
using UnityEngine;
using Uno;
using Xunit;
using static Host;

public class FlingTests
{
    /// <summary>
    /// A follower with gravity off, a camera speed of 5, and a child LineRenderer that serves as
    /// its tether to the ball.
    /// </summary>
    static FloatingPushPopController Follower(Vector3 at)
    {
        FloatingPushPopController pop = Add<FloatingPushPopController>().Set("m_CameraSpeed", 5f);
        pop.transform.position = at;
        Add<Animator>(pop.gameObject);
        Add<AnimController>(pop.gameObject);
        Add<Rigidbody>(pop.gameObject).useGravity = false;
        Add<SphereCollider>(pop.gameObject);
        Add<LineRenderer>(Child(pop.transform, "Tether"));
        return pop;
    }

    /// <summary>
    /// True when the follower's animator is in the named state on its base layer.
    /// </summary>
    static bool Is(FloatingPushPopController pop, string state) => pop.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);

    /// <summary>
    /// Holds the wand trigger at pull for the given number of frames.
    /// </summary>
    static void Trigger(float pull, int frames)
    {
        TiltFive.Input.SetTrigger(pull);
        Step(frames);
    }

    [Fact]
    public void PushPopJoinsTrailsSpinsAndLands()
    {
        FloatingPushPopController pop = null, second = null;
        Transform ball = null;
        Load(() =>
        {
            Globals("SE_PickupPushPop");
            ball = Ball();
            // Turning the ball's parent 90 degrees about y makes the ball's forward world +x and
            // its right world -z.
            ball.parent.rotation = Quaternion.Euler(0, 90, 0);
            ball.position = new Vector3(0, 10, 0);
            pop = Follower(Vector3.zero);
            second = Follower(new Vector3(0, 0, 20));
        });
        LineRenderer tether = pop.GetComponentInChildren<LineRenderer>();
        Step();
        // A follower with no ball nearby floats with its tether hidden.
        Assert.True(Is(pop, "FlyFloat") && !tether.enabled);

        ball.position = Vector3.zero;
        Step();
        // The first follower to join takes offset (0.5, 0.25) and plays the pickup clip; the
        // second to join gets twice that, (1, 0.5).
        Assert.Equal(new Vector2(0.5f, 0.25f), pop.Get<Vector2>("m_OffsetXY"));
        Assert.Equal(new[] { "SE_PickupPushPop" }, Playing());
        ball.position = new Vector3(0, 0, 20);
        Step();
        Assert.Equal(new Vector2(1f, 0.5f), second.Get<Vector2>("m_OffsetXY"));

        ball.position = new Vector3(5, 0, 0);
        Step(120);
        // With offset (0.5, 0.25) the follower settles half a unit right, a quarter up and one
        // unit behind the ball, and faces the ball's forward, world +x.
        Vector3 place = ball.position + ball.right * 0.5f - ball.forward + ball.up * 0.25f;
        Assert.True(Vector3.Distance(place, pop.transform.position) < 0.01f);
        Assert.Equal(Vector3.right, pop.transform.forward);
        Assert.True(Is(pop, "FlyIdle") && tether.enabled);
        // The tether runs from the ball to the follower.
        Assert.Equal((ball.position, pop.transform.position), (tether.GetPosition(0), tether.GetPosition(1)));

        // Two frames of full trigger start the spin; forcing the animator into Spun checks that
        // holding the trigger leaves that state alone.
        Trigger(1, 2);
        Assert.True(pop.IsSpinning && Is(pop, "FlySpin"));
        pop.GetComponent<Animator>().Play("Spun");
        Trigger(1, 10);
        Assert.True(Is(pop, "Spun"));
        // Releasing the trigger stops the spin and returns to FlyIdle, and a new pull spins again.
        Trigger(0, 2);
        Assert.True(!pop.IsSpinning && Is(pop, "FlyIdle"));
        Trigger(1, 2);
        Assert.True(Is(pop, "FlySpin"));
        Trigger(0, 1);

        // Setting m_LandFollowers sends the follower into FlyLand with the tether off and moving
        // along the ball's forward, world +x.
        ball.parent.GetComponent<PopController>().m_LandFollowers = true;
        Step(5);
        Assert.True(Is(pop, "FlyLand") && !tether.enabled);
        Assert.True(pop.GetComponent<Rigidbody>().velocity.x > 1);
    }

    /// <summary>
    /// The ball is a tagged kinematic trigger sphere with a chain controller, made as a child of a
    /// PopController so tests can turn or flag that parent.
    /// </summary>
    static Transform Ball()
    {
        Transform ball = Child(Add<PopController>().transform, "Ball").transform;
        ball.tag = "Ball";
        Add<SphereCollider>(ball.gameObject).isTrigger = true;
        Add<Rigidbody>(ball.gameObject).isKinematic = true;
        Add<PushPopChainController>(ball.gameObject);
        return ball;
    }

    [Fact]
    public void DetachedOrPlanetBoundPushPops()
    {
        FloatingPushPopController pop = null;
        Transform ball = null;
        Load(() => { Audio(new GameObject("Audio")); ball = Ball(); pop = Follower(Vector3.zero); });
        Step(2);
        // A follower cut loose plays FlyHit and no longer follows: moving the ball leaves it where
        // it was, and it settles back to FlyFloat.
        pop.DetachSpring();
        Assert.True(Is(pop, "FlyHit"));
        Vector3 left = pop.transform.position;
        ball.position = new Vector3(5, 0, 0);
        Step(30);
        Assert.True(Is(pop, "FlyFloat") && pop.transform.position == left);

        // With a planet set, the follower's up points away from the planet's centre: from (0, -5,
        // 0) to (3, -1, 0) is (3, 4, 0), length 5.
        pop.CurrentPlanet = new GameObject("Planet");
        pop.CurrentPlanet.transform.position = new Vector3(0, -5, 0);
        pop.transform.position = new Vector3(3, -1, 0);
        Step();
        Assert.Equal(new Vector3(3, 4, 0) / 5, pop.transform.up);
    }

    [Fact]
    public void FishingActionEmitsOnTheFishSignalsOnly()
    {
        int fish = 0, global = 0;
        FishSignal.Instance.SubscribeToSignal("Bite", () => fish++);
        SignalManager.Instance.SubscribeToSignal("Bite", () => global++);
        // Entering the action emits Bite on FishSignal only, leaves SignalManager subscribers
        // untouched and finishes the action at once.
        EmitFishSignal action = new EmitFishSignal { SignalName = new FsmString { Value = "Bite" } };
        action.OnEnter();
        Assert.Equal((1, 0, true), (fish, global, action.Finished));
    }
}
