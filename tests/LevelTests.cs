/*
 * Drives the game scene through the SceneTest command runner to check play inside a level:
 * rolling, scaling, force areas, bounce sounds and effects, reaching the end, falling out and
 * pausing. Each test either walks the menus with typed commands or calls Play to load a level by
 * collection name. It then uses Place to move the ball and set its velocity, and advances time
 * with Do. Ball, Cam and Timer read the live objects on every access, so they follow the new ball
 * that replaces the old one after a restart.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : SceneTest
{
	/// <summary>
	/// The ball is looked up again on every use, because after a fall the level makes a new Player
	/// and a stored reference would still hold the first one.
	/// </summary>
	static Player Ball { get { return (Player)Object.FindObjectOfType(typeof(Player)); } }
	static Camera Cam { get { return Camera.main; } }
	static float Timer { get { return LevelTimer.Instance.Elapsed; } }

	// Opens a level as LevelSelectMenu.OnPlay does.
	void Play(string collection = "Tutorials", int index = 0)
	{
		// First throws if no collection has that name, and index picks the level inside it; the
		// defaults load the first tutorial level.
		LevelManager.Instance.LoadLevel(LevelManager.Instance.levelCollections.First(c => c.name == collection).levels[index]);
		LevelManager.Instance.inGameButtons.Enable();
		// Unpausing and then running one frame lets the loaded level's objects start before a test
		// moves the ball.
		LevelManager.Instance.inGameButtons.UnPauzeGame();
		host.Frames(1);
	}

	/// <summary>
	/// Writes position and velocity directly in the z = 0 plane, bypassing input, so a test can set
	/// any spot and speed, for example Place(4, 0, 20) for a horizontal speed of 20.
	/// </summary>
	static void Place(float x, float y, float vx = 0, float vy = 0)
	{
		Ball.transform.position = new Vector3(x, y, 0);
		Ball.rigidbody.velocity = new Vector3(vx, vy, 0);
	}

	[Fact]
	public void FromLevelSelectTheBallRollsScalesAndTheCameraIdlesFocusesAndFollows()
	{
		Do("key Return", "click Main Button", "click Levels", "click Main Button");
		// Until the splash is passed, the ball is still kinematic.
		Assert.True(Ball.rigidbody.isKinematic);
		Do("key Return", "key Return", "wait 1");
		Assert.Contains("ball in Classic 1 1(Clone): at (0.0, 0.0) speed 0.0 scale 1.00", output);
		Assert.False(Ball.rigidbody.isKinematic);
		// The timer stays at zero while the ball has not moved yet.
		Assert.Equal(0, Timer);
		Assert.Equal(5, Cam.orthographicSize);
		// Holding Up grows the scale to 1.50 without moving the ball, yet it starts the timer,
		// which reads about 0.5 s afterwards.
		Assert.Contains("ball in Classic 1 1(Clone): at (0.0, 0.0) speed 0.0 scale 1.50", Do("hold UpArrow 0.5"));
		Assert.InRange(Timer, 0.45f, 0.55f);
		Assert.Contains("ball in Classic 1 1(Clone): at (0.0, 0.0) speed 0.0 scale 1.00", Do("hold DownArrow 0.5"));
		// Rolling right for 0.5 s from rest reaches speed 5.0 and x 1.3.
		Assert.Contains("ball in Classic 1 1(Clone): at (1.3, 0.0) speed 5.0 scale 1.00", Do("hold RightArrow 0.5"));
		Do("wait 0.5");
		// Once the ball moves, the camera zooms out from size 5 to 8 (checked to two decimals) and
		// trails the ball, so its x lies between 1 and the ball's x.
		Assert.Equal(8, Cam.orthographicSize, 2);
		Assert.InRange(Cam.transform.position.x, 1, Ball.transform.position.x);
		Assert.DoesNotContain(output, l => l.StartsWith("log: exception"));
	}

	[Fact]
	public void AForceAreaPushesAlongItsUpWhileInsideBelowMaxSpeed()
	{
		Play();
		// From rest at x = 4 the area pushes the ball along +x, to more than 1 unit/s within 0.1
		// s.
		Place(4, 0);
		Do("wait 0.1");
		Assert.True(Ball.rigidbody.velocity.x > 1);
		// At 20, above the area's maximum, the ball gets no extra push, so x velocity stays at 20
		// to three decimals.
		Place(4, 0, 20);
		Do("wait 0.02");
		Assert.Equal(20, Ball.rigidbody.velocity.x, 3);
		// Here the area's up points downward, so y velocity drops below -1.
		Place(-6, 0.5f);
		Do("wait 0.1");
		Assert.True(Ball.rigidbody.velocity.y < -1);
		// The ball is placed again after a short wait, so the final check sees only x = 20, where
		// nothing pushes it.
		Place(20, 0);
		Do("wait 0.02");
		Place(20, 0);
		Do("wait 0.1");
		Assert.Equal(Vector3.zero, Ball.rigidbody.velocity);

		// A force area without particle systems only warns and still pushes.
		GameObject bare = new GameObject("Bare");
		// The new trigger is centred on the ball's spot, so it contains the ball.
		bare.transform.position = new Vector3(20, 0, 0);
		bare.AddComponent<BoxCollider>().isTrigger = true;
		ForceArea area = bare.AddComponent<ForceArea>();
		area.forceParticleSystems = new Transform[0];
		area.scaleCurve = new AnimationCurve();
		// Holding Up grows the ball inside the bare area; the area must log its missing
		// particle-system warning and still push upward.
		Do("hold UpArrow 0.1");
		Assert.Contains(output, l => l.Contains("ForceArea missing reference to particlesystem!"));
		Assert.True(Ball.rigidbody.velocity.y > 0.1f);
		Assert.DoesNotContain(output, l => l.StartsWith("log: exception"));
	}

	[Fact]
	public void TouchingALinePlaysTheBounceAndTheEffectsFollowTheirConditions()
	{
		Play();
		Place(7, 1.5f, 0.3f);
		// A slow hit at 0.3 plays the bounce at volume 0.02 and a hit at 14 plays it at 0.83, so
		// volume rises with impact speed.
		Assert.Contains("played sound Bounce volume 0.02", Do("wait 2"));
		Place(7, 1.5f, 14);
		Assert.Contains("played sound Bounce volume 0.83", Do("wait 0.1"));

		ParticleSystem sparks = Get<ParticleSystem>("Sparks"), smoke = Get<ParticleSystem>("Smoke"), trail = Get<ParticleSystem>("Trail");
		Material blend = Host.Find("Ball Blend").renderer.material, tint = Host.Find("Ball Tint").renderer.material;
		// Growing at speed 13 gives no sparks but growing at 15 does, so the spark threshold lies
		// between those two speeds.
		Place(-40, 0, 13);
		Do("hold UpArrow 0.1");
		Assert.Equal(0, sparks.emitted);
		Place(-40, 0, 15);
		Do("press UpArrow");
		Assert.True(sparks.emitted > 0);
		// The blend weight is 1 while Up is held and returns to 0 on release.
		Assert.Equal(1, blend.GetFloat("_BlendWeight"));
		Do("release UpArrow");
		Assert.Equal(0, blend.GetFloat("_BlendWeight"));
		Assert.Contains("played sound SpeedUp volume 1.00", output);

		Place(-40, 0);
		Do("wait 0.1");
		// At rest the trail is off; rolling right turns it on and the tint white, and holding
		// Space then emits smoke and turns the tint gray.
		Assert.False(trail.enableEmission);
		Do("press RightArrow", "wait 0.5");
		Assert.Equal(Color.white, tint.color);
		Assert.True(trail.enableEmission);
		Assert.Equal(0, smoke.emitted);
		Do("release RightArrow", "hold Space 0.2");
		Assert.True(smoke.emitted > 0);
		Assert.Equal(Color.gray, tint.color);

		Place(-30, 0);
		host.Frames(1);
		// One frame after the move to -30, the light already sits within 3 units behind the ball's
		// x.
		Assert.InRange(Host.Find("Ball Light").transform.position.x, -33f, -30f);
	}

	[Fact]
	public void ReachingTheEndStopsTheBallAndCompletesTheLevelFourSecondsLater()
	{
		int completed = 0;
		// Subscribed before Play so that no Completed event is missed.
		LevelManager.Instance.Completed += () => completed++;
		Play();
		// A foreign rigidbody at x = 16 must not trigger the end, while the ball resting at 14.8
		// has not reached it.
		GameObject stranger = new GameObject("Stranger");
		stranger.AddComponent<SphereCollider>();
		stranger.AddComponent<Rigidbody>();
		stranger.transform.position = new Vector3(16, 0, 0);
		Place(14.8f, 0);
		Do("wait 0.5");
		Assert.DoesNotContain(output, l => l.StartsWith("played sound End"));
		Assert.False(Ball.ended);

		// Rolling in ends the level: the ball turns kinematic, confetti and fireworks start and
		// the in-game buttons are removed.
		Assert.Contains("played sound End volume 1.00", Do("hold RightArrow 0.2"));
		Assert.True(Ball.ended && Ball.rigidbody.isKinematic);
		Assert.True(Get<ParticleSystem>("Confetti").isPlaying && Get<ParticleSystem>("Confetti").enableEmission);
		Assert.NotNull(Host.Find("Fireworks"));
		Assert.Null(Host.Find("In Game Buttons"));
		float time = Timer;
		Vector3 at = Ball.transform.position;
		float shake = 0;
		// The largest camera y over ten frames measures the shake, which must stay between 0.01
		// and 0.2.
		for (int i = 0; i < 10; i++) { host.Frames(1); shake = Mathf.Max(shake, Mathf.Abs(Cam.transform.position.y)); }
		Assert.InRange(shake, 0.01f, 0.2f);
		// At 3.5 s there is still no completion, and the timer and ball are frozen; at 4 s exactly
		// one Completed fires.
		Do("wait 3.5");
		Assert.Equal(0, completed);
		Assert.Equal(time, Timer);
		Assert.Equal(at, Ball.transform.position);
		Do("wait 0.5");
		Assert.Equal(1, completed);
		Assert.True(LevelManager.Instance.CurrentLevel.Completed);
	}

	[Fact]
	public void TheCancelButtonSkipsTheWaitOnceHoweverLongItIsHeld()
	{
		int completed = 0;
		LevelManager.Instance.Completed += () => completed++;
		Play();
		Place(15, 0);
		// Holding Backspace for 0.2 s completes at once, and waiting five seconds more adds no
		// second completion.
		Do("wait 0.1", "hold Backspace 0.2");
		Assert.Equal(1, completed);
		Do("wait 5");
		Assert.Equal(1, completed);
	}

	[Fact]
	public void FallingOutOfTheLevelRestartsIt()
	{
		Play();
		Player first = Ball;
		// After rolling left off the level and waiting, the ball is dying and its trail is off;
		// one second later a new ball stands at the origin with the timer reset.
		Do("hold LeftArrow 1", "wait 2.5");
		Assert.True(first.dying);
		Assert.False(Get<ParticleSystem>("Trail").enableEmission);
		Do("wait 1");
		Assert.NotEqual(first, Ball);
		Assert.Equal(Vector3.zero, Ball.transform.position);
		Assert.Equal(0, Timer);
		Assert.False(Ball.firstMoveDone || Ball.rigidbody.isKinematic);
		Do("hold RightArrow 0.2");
		Assert.True(Ball.transform.position.x > 0 && Timer > 0);
	}

	[Fact]
	public void RollingStopsSpeedingUpAtMaxVelocity()
	{
		Play();
		Place(0, 50);
		Do("hold RightArrow 3");
		// The speed may end at most 0.25 above maxVelocity, which allows for a small physics
		// overshoot past the cap.
		Assert.InRange(Ball.Velocity, Ball.maxVelocity, Ball.maxVelocity + 0.25f);
	}

	[Fact]
	public void PauseKeepsTheVelocityAndTheTimerWaitsForTheFirstMove()
	{
		Play();
		// Pausing and unpausing before the first move, then waiting, leaves the timer at zero.
		Do("click Pause", "click Pause", "wait 1");
		Assert.Equal(0, Timer);
		Place(-40, 0);
		Do("hold RightArrow 0.5");
		Vector3 velocity = Ball.rigidbody.velocity;
		// Pausing makes the body kinematic and adds RigidbodyPauzed; position and timer stay
		// fixed, and unpausing restores the exact velocity from before the pause.
		Do("click Pause");
		Vector3 at = Ball.transform.position;
		float time = Timer;
		Assert.True(Ball.rigidbody.isKinematic && Ball.GetComponent<RigidbodyPauzed>() != null);
		Do("wait 1");
		Assert.Equal(at, Ball.transform.position);
		Assert.Equal(time, Timer);
		Do("click Pause");
		Assert.Equal(velocity, Ball.rigidbody.velocity);
		Do("wait 0.5");
		Assert.True(Ball.transform.position.x > at.x + 2 && Timer > time);
	}
}
