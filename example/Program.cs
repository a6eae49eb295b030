// The start: does Unity's part for the game in src/. It builds the four scenes in code, loads the
// first (named by the argument, default "title"), then runs frames for commands typed one a line
// and prints a status line after each.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class Program {
	/// <summary>
	/// One frame at 60 per second; Run turns wait seconds into frames of this length, so wait 1
	/// runs 60 frames.
	/// </summary>
	public const float FrameTime = 1 / 60f;
	/// <summary>
	/// The stands' layer; a mask built from it as 1 &lt;&lt; 8 = 256 matches only objects on that
	/// layer, and in the game scene that is only the stands.
	/// </summary>
	public const int StadiumLayer = 8;

	public static void Main(string[] args) {
		RegisterScenes();
		// LoadScene only records the name; the frame below builds the scene at its end, and the
		// new behaviours get Start on the frame after.
		SceneManager.LoadScene(args.Length > 0 ? args[0] : "title");
		Engine.Frame(FrameTime);
		Console.WriteLine(Status());
		// Reads until end of input; each line prints either the status after its frames or an
		// error line when Run rejects it.
		for (string line; (line = Console.ReadLine()) != null;) Console.WriteLine(Run(line) ? Status() : "unknown command: " + line);
	}

	public static void RegisterScenes() {
		// A builder runs at the end of the frame in which its load was asked for, after the old
		// scene's unkept objects are destroyed; title leads to game, and the lose screen leads
		// back to title.
		SceneManager.builders["title"] = () => { Title("game"); Music(); };
		SceneManager.builders["game"] = Game;
		SceneManager.builders["lose_screen"] = () => Title("title");
		SceneManager.builders["tweens"] = Tweens;
	}

	// Feeds one command to the input and runs its frames, and one more after a scene load so that
	// the new scene has started; false when the command can't be read.
	public static bool Run(string line) {
		// Kept so that a scene change caused by this command's frames can be noticed afterwards.
		string scene = SceneManager.activeScene;
		var word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float seconds = FrameTime;
		// An empty line (no word[0]), a missing or non-numeric argument and an unknown key name
		// all throw, and the catch reports them as false.
		try {
			switch (word[0]) {
				// Mouse position and axis values persist for later commands, but a click or key
				// lasts only for the first frame, since Engine.Frame clears them at its end.
				case "mouse": Input.mousePresent = true; Input.mousePosition = new Vector3(float.Parse(word[1]), float.Parse(word[2]), 0); break;
				case "click": Input.mouseButtonsDown.Add(0); break;
				case "key": Input.keysDown.Add(Enum.Parse<KeyCode>(word[1])); break;
				case "axis": Input.axes[word[1]] = float.Parse(word[2]); break;
				case "wait": seconds = float.Parse(word[1]); break;
				default: return false;
			}
		} catch {
			return false;
		}
		// At least one frame always runs: wait 0 runs one, wait 0.9 runs 54 and wait 1 runs 60.
		for (int i = Math.Max(1, (int)MathF.Round(seconds / FrameTime)); i > 0; i--) Engine.Frame(FrameTime);
		// A load applied at the end of the last frame has only built the scene, so one more frame
		// lets the new objects start.
		if (SceneManager.activeScene != scene) Engine.Frame(FrameTime);
		return true;
	}

	public static string Status() {
		// The line starts with the scene's name and gets details only for game and tweens.
		string status = SceneManager.activeScene;
		if (status == "game") {
			Jumbotron j = Jumbotron.Instance;
			Cursor c = Cursor.Instance;
			// The texture shown is the one under _MainTex on the first screen, empty when none is
			// set; fans raised counts persons with positive enthusiasm, and grumps standing counts
			// those whose collider is still enabled.
			status += $" | {j.texts[0].text} \"{j.screens[0].material.textures.GetValueOrDefault("_MainTex")?.name}\" | score {c.score}/{c.winningScore}"
				+ $" | speed {StadiumSection.moveSpeed:F3} | cursor {c.transform.position} | camera x {Camera.main.transform.position.x:F2}"
				+ $" | fans raised {Object.FindObjectsOfType<Person>().Count(p => p.GetEnthusiasm() > 0)}"
				+ $" | grumps standing {Object.FindObjectsOfType<Grump>().Count(g => g.GetComponent<Collider>().enabled)}"
				+ $" | shirts {Object.FindObjectsOfType<Tossable>().Length}";
		} else if (status == "tweens") {
			Basics b = Object.FindObjectOfType<Basics>();
			Transform t = Object.FindObjectOfType<Sequences>().target;
			status += $" | cubes {b.cubeA.position} {b.cubeB.position} | target {t.position} rotation {t.eulerAngles} scale {t.localScale}";
		}
		return status;
	}

	/// <summary>
	/// The position is world space, which for an object without a parent is also its local
	/// position.
	/// </summary>
	static GameObject Make(string name, Vector3 position, string tag = "Untagged") {
		var g = new GameObject(name) { tag = tag };
		g.transform.position = position;
		return g;
	}

	static void Title(string nextSceneName) => new GameObject("title screen").AddComponent<TitleScreen>().nextSceneName = nextSceneName;

	/// <summary>
	/// Tagged music and given StayAlive; both the title and the game scene make one.
	/// </summary>
	static void Music() => Make("music", Vector3.zero, "music").AddComponent<StayAlive>();

	/// <summary>
	/// Height 2 × radius makes the trigger's bounds a cube of side 2r: radius 1 gives a 2 × 2 × 2
	/// box.
	/// </summary>
	static CapsuleCollider Trigger(GameObject g, float radius) {
		var capsule = g.AddComponent<CapsuleCollider>();
		capsule.isTrigger = true;
		capsule.radius = radius;
		capsule.height = 2 * radius;
		return capsule;
	}

	public static void Game() {
		GameObject camera = Make("main camera", new Vector3(0, 2, -10), "MainCamera");
		// With orthographicSize 8 on a 600-pixel-high screen one pixel spans 16/600 units, so
		// mouse x 540 lies (540 - 400) × 16/600 ≈ 3.73 units right of the camera.
		camera.AddComponent<Camera>().orthographicSize = 8;
		camera.AddComponent<CameraPan>();
		camera.AddComponent<MouseCameraPan>();

		GameObject stands = Make("stands", new Vector3(0, 2, 1));
		stands.layer = StadiumLayer;
		var standsCollider = stands.AddComponent<BoxCollider>();
		// A 1000 × 20 × 2 box centred at (0, 2, 1); its front face lies at z = 0, where rays from
		// the camera along +z meet it.
		standsCollider.size = new Vector3(1000, 20, 2);

		// Both prefabs are built with the prefab flag, so they stay out of the scene and only
		// copies made from them run or collide.
		Person person = PersonPrefab();
		var grump = new GameObject("grump", true) { tag = "grump" }.AddComponent<Grump>();
		grump.gameObject.AddComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
		grump.sprite = grump.gameObject.AddComponent<SpriteRenderer>();
		grump.sfxDefeated = new AudioClip { name = "grump defeated" };
		// Three sections 20 apart, each with two rows of spots: the back row higher and deeper.
		for (int s = 0; s < 3; s++) {
			GameObject section = Make("section " + s, new Vector3(20 * s, 0, 0));
			var stadiumSection = section.AddComponent<StadiumSection>();
			stadiumSection.personPrefab = person;
			stadiumSection.grumpPrefab = grump;
			// Spot i sits at x = 20s - 9 + 2i, and odd i go to the back row at y 1, z 0.5; for s =
			// 1, i = 3 that is (17, 1, 0.5). Each spot is parented after it is placed, and the
			// parent setter keeps its world position.
			for (int i = 0; i < 10; i++)
				Make("spot", new Vector3(20 * s - 9 + 2 * i, i % 2, i % 2 * 0.5f)).AddComponent<SpawnSpot>().transform.parent = section.transform;
		}

		GameObject cursorObject = Make("cursor", new Vector3(0, -6, 0));
		Trigger(cursorObject, 1);
		var cursor = cursorObject.AddComponent<Cursor>();
		cursor.stadiumLayer = new LayerMask { value = 1 << StadiumLayer };
		cursor.sfxWon = new AudioClip { name = "crowd cheers" };
		cursor.winParticles = Make("win particles", new Vector3(0, 8, 0));
		// Starts hidden; the win test expects it to be active after a win.
		cursor.winParticles.SetActive(false);

		GameObject capsuleCursor = Make("capsule cursor", Vector3.zero);
		Trigger(capsuleCursor, 1.5f);
		capsuleCursor.AddComponent<CapsuleCursor>().stadium = standsCollider;

		GameObject jumbotronObject = Make("jumbotron", new Vector3(0, 12, 3));
		var jumbotron = jumbotronObject.AddComponent<Jumbotron>();
		jumbotron.mesh = Make("jumbotron mesh", jumbotronObject.transform.position).transform;
		// Index 0 of screens and texts, at x = -3, is the one that Status reports.
		jumbotron.screens = new[] { -3, 3 }.Select(x => Make("screen", new Vector3(x, 12, 3)).AddComponent<MeshRenderer>()).ToArray();
		jumbotron.texts = new[] { -3, 3 }.Select(x => Make("clock", new Vector3(x, 10, 3)).AddComponent<TextMesh>()).ToArray();
		// Each texture is named after its message: texDoTheWave1 shows "do the wave 1".
		foreach (var f in typeof(Jumbotron).GetFields().Where(f => f.FieldType == typeof(Texture)))
			f.SetValue(jumbotron, new Texture { name = Regex.Replace(f.Name.Substring(3), "(?<=.)([A-Z0-9])", " $1").ToLower() });

		for (int i = 0; i < 2; i++) {
			// Two 40-wide backdrops at x 0 and 40 lie edge to edge.
			GameObject backdrop = Make("backdrop", new Vector3(40 * i, 2, 5));
			backdrop.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "stadium backdrop", size = new Vector2(40, 20) };
			backdrop.AddComponent<Background>();
		}

		GameObject cannon = Make("cannon", new Vector3(0, 0, -1));
		cannon.AddComponent<BoxCollider>();
		var shirt = new GameObject("t-shirt", true);
		shirt.AddComponent<Tossable>();
		// The Rigidbody makes copies of the shirt fall under the gravity that each frame applies.
		shirt.AddComponent<Rigidbody>().mass = 0.1f;
		shirt.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
		cannon.AddComponent<Cannon>().tshirtPrefab = shirt;

		Music();
	}

	// One object carries all the sprite parts, as the stand-in's prefabs are one object each.
	static Person PersonPrefab() {
		var g = new GameObject("person", true) { tag = "person" };
		Person p = g.AddComponent<Person>();
		p.capsule = g.AddComponent<CapsuleCollider>();
		p.capsule.center = new Vector3(0, 1, 0);
		// Each public SpriteRenderer field gets its own renderer on this one object, so
		// GetComponent<SpriteRenderer> would return only the first of them.
		foreach (var f in typeof(Person).GetFields().Where(f => f.FieldType == typeof(SpriteRenderer))) f.SetValue(p, g.AddComponent<SpriteRenderer>());
		// Two choices for each look; the test on fans checks that every copy takes its colours and
		// sprites from these arrays.
		p.bodyColors = new[] { new Color(1, 0, 0), new Color(0, 0, 1) };
		p.skinColors = new[] { new Color(1, 0.8f, 0.7f), new Color(0.5f, 0.3f, 0.2f) };
		p.legColors = new[] { new Color(0, 0, 0.3f), new Color(0.5f, 0.4f, 0.3f) };
		p.hairColors = new[] { new Color(0, 0, 0), new Color(1, 0.8f, 0.4f) };
		p.hairOptions = Enumerable.Range(1, 7).Select(i => new Sprite { name = "hair " + i }).ToArray();
		p.mouthOptions = new[] { "smile", "grin", "open" }.Select(n => new Sprite { name = n }).ToArray();
		p.animator = g.AddComponent<Animator>();
		return p;
	}

	public static void Tweens() {
		var basics = new GameObject("basics").AddComponent<Basics>();
		// The cubes start at x = ±2 and the tween target at (0, 0, 2); the tween test measures
		// moves from these places.
		basics.cubeA = Make("cube A", new Vector3(-2, 0, 0)).transform;
		basics.cubeB = Make("cube B", new Vector3(2, 0, 0)).transform;
		new GameObject("sequences").AddComponent<Sequences>().target = Make("target", new Vector3(0, 0, 2)).transform;
	}
}
