/*
 * Plays the whole game through Program's scene builders and text commands on the shared engine,
 * then checks positions, scores, speeds and jumbotron messages. Each test loads a scene with Load,
 * which takes two frames, and moves time on with Run, where wait 0 is one frame of 1/60 s. All
 * engine state is static and lasts from one test to the next, so the constructor resets what a
 * test may change and the tests run one at a time. FanNear waits for a spawned fan, and Near
 * compares vectors within 0.1.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in is global state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
	/// <summary>
	/// Read once, when the class is first used and before any test has changed it.
	/// </summary>
	static readonly float BaseMoveSpeed = StadiumSection.baseMoveSpeed;

	// A win raises the static base speed for good, as in the game; each test starts from the first.
	public GameTests() {
		Program.RegisterScenes();
		StadiumSection.baseMoveSpeed = BaseMoveSpeed;
		// Mouse presence and axis values would otherwise carry over from the last test;
		// mousePosition itself is left as it was.
		Input.mousePresent = false;
		Input.axes.Clear();
	}

	/// <summary>
	/// Fails the test when the command can't be read.
	/// </summary>
	static void Run(string command) => Assert.True(Program.Run(command));

	// One frame loads the scene, the next starts it.
	static void Load(string scene) {
		SceneManager.LoadScene(scene);
		Engine.Frame(Program.FrameTime);
		Engine.Frame(Program.FrameTime);
	}

	/// <summary>
	/// Throws when the first screen has no texture under _MainTex.
	/// </summary>
	static string Shown() => Jumbotron.Instance.screens[0].material.textures["_MainTex"].name;

	// Runs frames until a fan stands within half a unit of x.
	static Person FanNear(float x) {
		// 600 frames are 10 seconds of game time; the result is null if no fan comes that near
		// within them.
		for (int frame = 0; frame < 600; frame++) {
			Run("wait 0");
			Person fan = Object.FindObjectsOfType<Person>().FirstOrDefault(p => Mathf.Abs(p.transform.position.x - x) < 0.5f);
			if (fan != null) return fan;
		}
		return null;
	}

	static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.1f, $"{expected} != {actual}");

	[Fact]
	public void TitleClickOpensTheGameAndKeepsOneMusic() {
		Load("title");
		GameObject music = GameObject.FindGameObjectsWithTag("music").Single();
		Run("click");
		Assert.Equal("game", SceneManager.activeScene);
		Assert.Same(music, GameObject.FindGameObjectsWithTag("music").Single());
	}

	[Fact]
	public void SectionsFillTheirSpotsScrollAndWrap() {
		Load("game");
		StadiumSection[] sections = Object.FindObjectsOfType<StadiumSection>();
		foreach (var s in sections) {
			// Each section ends up with three grumps and a fan on every other spot.
			Assert.Equal(3, s.GetComponentsInChildren<Grump>().Length);
			Assert.Equal(s.spawnSpots.Length - 3, s.GetComponentsInChildren<Person>().Length);
		}
		Transform section = sections[0].transform;
		float x = section.position.x;
		Run("wait 0");
		// One frame scrolls a section left by moveSpeed itself, not by moveSpeed × deltaTime.
		Assert.Equal(x - StadiumSection.moveSpeed, section.position.x, 4);
		section.position = new Vector3(-40, 0, 0);
		Run("wait 0");
		// Three sections 20 apart cover 60 units, so a section at -40 jumps to 20 and then moves
		// on.
		Assert.Equal(20 - StadiumSection.moveSpeed, section.position.x, 4);
		float speed = StadiumSection.moveSpeed;
		Run("key RightArrow");
		// Each arrow key changes the speed by 0.025.
		Assert.Equal(speed + 0.025f, StadiumSection.moveSpeed, 4);
		Run("key LeftArrow");
		Assert.Equal(speed, StadiumSection.moveSpeed, 4);
	}

	[Fact]
	public void MoveSpeedFollowsTheScoreAndStaysAboveZero() {
		StadiumSection.SetMoveSpeed(5, 10);
		Assert.Equal(0.185f, StadiumSection.moveSpeed, 4);
		StadiumSection.SetMoveSpeed(-10, 10);
		// A negative score would give a negative speed, which is held at zero.
		Assert.Equal(0, StadiumSection.moveSpeed);
	}

	[Fact]
	public void BackdropMovesAtAQuarterAndJumpsTwoWidths() {
		Load("game");
		Transform backdrop = Object.FindObjectOfType<Background>().transform;
		float x = backdrop.position.x, width = backdrop.GetComponent<SpriteRenderer>().bounds.size.x;
		Run("wait 0");
		Assert.Equal(x - StadiumSection.moveSpeed / 4, backdrop.position.x, 4);
		backdrop.position = new Vector3(-width - 10, 0, 0);
		Run("wait 0");
		// From -width - 10 the backdrop jumps two widths, 80 for the 40-wide sprites, to width -
		// 10.
		Assert.Equal(width - 10 - StadiumSection.moveSpeed / 4, backdrop.position.x, 3);
	}

	[Fact]
	public void CameraPansWithTheAxisAndNearTheEdges() {
		Load("game");
		Transform camera = Camera.main.transform;
		Run("axis Horizontal 1");
		// Axis 1 pans 0.25 in one frame; the mouse at x 0 pans left too, and at x 125 it is still
		// near enough the edge to pan.
		Assert.Equal(0.25f, camera.position.x, 4);
		Run("axis Horizontal 0");
		Run("mouse 0 300");
		Assert.Equal(-0.25f, camera.position.x, 4);
		Run("mouse 125 300");
		Assert.Equal(-0.5f, camera.position.x, 4);
		Run("mouse 800 300");
		Assert.Equal(0, camera.position.x, 4);
	}

	[Fact]
	public void CursorRaisesTheFansInsideItAndGrowsWithTheScore() {
		Load("game");
		Cursor cursor = Cursor.Instance;
		var capsule = cursor.GetComponent<CapsuleCollider>();
		Run("key UpArrow");
		Assert.Equal(1, cursor.score);
		// The radius grows by 1/9 per point, 9 being the winning score.
		Assert.Equal(1 + 1 / 9f, capsule.radius, 4);
		Run("key DownArrow");
		Run("key DownArrow");
		// Two steps down from 1 leave 0, so the score does not go below zero.
		Assert.Equal(0, cursor.score);

		Run("mouse 540 300");
		// Mouse x 540 maps to (540 - 400) × 16/600 ≈ 3.73; y 300 is the screen's centre, giving
		// the camera's y of 2, and z 0 is the stands' front face.
		Near(new Vector3(140 * 16 / 600f, 2, 0), cursor.transform.position);
		Person fan = FanNear(cursor.transform.position.x);
		// Enthusiasm falls linearly from 1 at the cursor's centre to 0 at its radius: a fan 0.5
		// from the centre with radius 1 gets 0.5, height 2.5 and animation time 0.5/1.01.
		float enthusiasm = 1 - Mathf.Abs(fan.transform.position.x - cursor.transform.position.x) / capsule.radius;
		Assert.Equal(enthusiasm, fan.GetEnthusiasm(), 4);
		Assert.Equal(2 + enthusiasm, fan.capsule.height, 4);
		Assert.Equal(enthusiasm / 1.01f, fan.animator.time, 4);
		Run("mouse 260 300");
		// Mouse x 260 puts the cursor near x -3.73, about 7.5 units from the fan, so its
		// enthusiasm drops back to 0.
		Assert.Equal(0, fan.GetEnthusiasm());
	}

	[Fact]
	public void CapsuleCursorRaisesFansAtTheScreenCentre() {
		Load("game");
		// The capsule cursor sits at the screen's centre, at the camera's x and y.
		Near(new Vector3(0, 2, 0), Object.FindObjectOfType<CapsuleCursor>().transform.position);
		Assert.Equal(1, FanNear(0).GetEnthusiasm());
	}

	[Fact]
	public void FansTakeTheirLooksFromThePrefab() {
		Load("game");
		Person prefab = Object.FindObjectOfType<StadiumSection>().personPrefab;
		foreach (Person p in Object.FindObjectsOfType<Person>()) {
			Assert.Contains(p.body.color, prefab.bodyColors);
			Assert.Equal(p.body.color, p.arms.color);
			Assert.Contains(p.face.color, prefab.skinColors);
			Assert.Contains(p.legs.color, prefab.legColors);
			Assert.Contains(p.hair.sprite, prefab.hairOptions);
			Assert.Contains(p.mouth.sprite, prefab.mouthOptions);
			// Legs sort by depth: a back-row fan at z 0.5 gets -50 and a front-row fan gets 0.
			Assert.Equal((int)(p.transform.position.z * -100), p.legs.sortingOrder);
			Assert.Equal(0, p.animator.speed);
		}
	}

	[Fact]
	public void TouchingAReadyGrumpScoresOnceAndShowsAvoidGrumps() {
		Load("game");
		Cursor cursor = Cursor.Instance;
		Grump grump = Object.FindObjectOfType<Grump>();
		float y = grump.transform.position.y;
		// Puts the cursor on the grump so that their colliders overlap in the next frame.
		cursor.transform.position = grump.transform.position;
		Run("wait 0");
		Assert.Equal(1, cursor.score);
		Assert.False(grump.GetComponent<Collider>().enabled);
		cursor.transform.position = new Vector3(0, -6, 0);
		Run("wait 0");
		Assert.Equal("avoid grumps", Shown());
		// The message still shows after 0.9 s and has gone 2.9 s after the hit, by which time the
		// grump has also risen 10 units.
		Run("wait 0.9");
		Assert.Equal("avoid grumps", Shown());
		Run("wait 2");
		Assert.StartsWith("do the wave", Shown());
		Assert.Equal(y + 10, grump.transform.position.y, 3);

		// Still on cooldown: touching it again scores nothing.
		grump.GetComponent<Collider>().enabled = true;
		cursor.transform.position = grump.transform.position;
		Run("wait 0");
		Assert.Equal(1, cursor.score);
	}

	[Fact]
	public void ReachingTheWinningScoreWins() {
		Load("game");
		Cursor cursor = Cursor.Instance;
		Assert.Equal(9, cursor.winningScore);
		Assert.Equal(7, cursor.almostScore);
		// Seven points reach almostScore.
		for (int i = 0; i < 7; i++) Run("key UpArrow");
		Run("wait 0");
		Assert.StartsWith("almost there", Shown());
		Run("key UpArrow");
		Run("key UpArrow");
		Run("wait 0");
		Assert.StartsWith("you win", Shown());
		Assert.True(cursor.winParticles.activeSelf);
		string clock = Jumbotron.Instance.texts[0].text;
		// A point past the win adds no second win bonus.
		Run("key UpArrow");
		// After the extra point the speed is base + winSpeed + extraSpeed, so the win bonus counts
		// only once.
		Assert.Equal(BaseMoveSpeed + StadiumSection.winSpeed + StadiumSection.extraSpeed, StadiumSection.moveSpeed, 4);
		Run("wait 20");
		Assert.Equal(9, cursor.score);
		// Twenty more seconds leave the score at 9, the clock unchanged and no lose screen.
		Assert.Equal(clock, Jumbotron.Instance.texts[0].text);
		Assert.Equal("game", SceneManager.activeScene);
	}

	[Fact]
	public void JumbotronCountsDownFlashesSpinsAndLoses() {
		Load("game");
		Jumbotron jumbotron = Jumbotron.Instance;
		// The countdown starts at 0:19, together with the first wave message.
		Assert.Equal("0:19", jumbotron.texts[0].text);
		Assert.Equal("do the wave 1", Shown());
		float z = jumbotron.mesh.eulerAngles.z;
		Run("wait 0");
		// The mesh turns by moveSpeed × rotateFactor each frame.
		Assert.Equal(z - StadiumSection.moveSpeed * jumbotron.rotateFactor, jumbotron.mesh.eulerAngles.z, 4);
		Run("wait 1.1");
		Assert.Equal("0:18", jumbotron.texts[0].text);
		Assert.Equal("do the wave 2", Shown());
		// Nineteen more seconds run out the clock and load the lose screen.
		Run("wait 19");
		Assert.Equal("lose_screen", SceneManager.activeScene);
	}

	[Fact]
	public void CannonRoamsAndFiresShirtsThatRaisedFansToss() {
		Load("game");
		Cannon cannon = Object.FindObjectOfType<Cannon>();
		// 300 frames are 5 seconds.
		for (int frame = 0; frame < 300; frame++) {
			Run("wait 0");
			Assert.InRange(cannon.transform.position.x, cannon.minX, cannon.maxX);
		}
		Assert.Equal(6, Object.FindObjectsOfType<Tossable>().Length);

		// Away from both cursors, one fan raised and one seated, a new shirt on each.
		Person raised = FanNear(6), seated = FanNear(-6);
		raised.SetEnthusiasm(1);
		Tossable[] shirts = Object.FindObjectsOfType<Tossable>();
		// shirts[^1] and shirts[^2] are the two newest, since objects are found in the order they
		// joined the scene.
		shirts[^1].transform.position = raised.transform.position + Vector3.up;
		shirts[^2].transform.position = seated.transform.position + Vector3.up;
		Run("wait 0");
		// Only the shirt over the raised fan is thrown straight up at 10.
		Assert.Equal(Vector3.up * 10, shirts[^1].GetComponent<Rigidbody>().velocity);
		Assert.NotEqual(Vector3.up * 10, shirts[^2].GetComponent<Rigidbody>().velocity);

		shirts[0].transform.position = new Vector3(0, -101, 0);
		Run("wait 0");
		// A shirt at y -101 is destroyed within a frame, and the Unity-style == then reports it as
		// null.
		Assert.True(shirts[0] == null);
	}

	[Fact]
	public void TweenDemosYoyo() {
		Load("tweens");
		Basics basics = Object.FindObjectOfType<Basics>();
		Transform target = Object.FindObjectOfType<Sequences>().target;
		Vector3 a = basics.cubeA.position, b = basics.cubeB.position, start = target.position;
		Run("wait 1");
		// After 1 s the cubes are 2 left and 2 up, and after 2 s they are back where they started:
		// a yoyo loop.
		Near(a + new Vector3(-2, 2, 0), basics.cubeA.position);
		Near(b + new Vector3(-2, 2, 0), basics.cubeB.position);
		Run("wait 1");
		Near(a, basics.cubeA.position);
		Near(b, basics.cubeB.position);
		// At 2 s the target is 4 right and 2 up, turned 135° about y and squashed to 0.2 high;
		// after 8 s everything is back as it began.
		Near(start + new Vector3(4, 2, 0), target.position);
		Near(new Vector3(0, 135, 0), target.eulerAngles);
		Near(new Vector3(1, 0.2f, 1), target.localScale);
		Run("wait 6");
		Near(start, target.position);
		Near(Vector3.zero, target.eulerAngles);
		Near(new Vector3(1, 1, 1), target.localScale);
	}
}
