// The host's part, in place of the Unity player: builds the scene in code with the game's own classes on the
// engine stand-in, runs typed commands as frames and prints what the screen holds.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Game {
	public static Bird Bird;
	public static SpeedFooter Floor;
	const string Help = "commands: click X Y | space N | wait N | escape";

	// A box collider, a trigger unless told otherwise, sized by its scale.
	static GameObject Box(string name, float x, float y, float width, float height, string tag, Transform parent = null) {
		var g = new GameObject(name) { tag = tag };
		g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, y, 0);
		g.transform.localScale = new Vector3(width, height, 1);
		g.AddComponent<Collider>().isTrigger = true;
		return g;
	}

	static GameObject Audio(string name) {
		var g = new GameObject(name);
		g.AddComponent<AudioSource>();
		return g;
	}

	// A prefab 6 long: pipes at x 3 around a gap 2 high centred at y, the score box behind them, the end at x 6.
	static GameObject Segment(float y, int index) {
		var s = new GameObject(index.ToString()) { tag = "Segment" };
		Box("Lower", 3, (y - 3.5f) / 2, 0.5f, y + 1.5f, "Obstacle", s.transform);
		Box("Upper", 3, (y + 6) / 2, 0.5f, 4 - y, "Obstacle", s.transform);
		Box("Gap", 3.5f, y, 0.5f, 2, "ScoreCross", s.transform);
		Box("End", 6, 0, 0.1f, 20, "SegmentCollider", s.transform);
		return Engine.Prefab(s);
	}

	public static void Build() {
		Engine.Reset();
		Screen.width = 400;
		Screen.height = 640;
		var holder = new GameObject("Game");
		var model = holder.AddComponent<GameModel>();
		var gui = holder.AddComponent<GUIModel>();
		holder.AddComponent<GameHistory>();
		model.CurrentState = PlAYER_STATE.IDLE;
		model.PlayerCamera = new GameObject("Main Camera").transform;

		var bird = Box("Bird", 0, 0, 0.5f, 0.5f, "Player");
		bird.collider.isTrigger = false;
		bird.AddComponent<Rigidbody>().isKinematic = true;
		Bird = bird.AddComponent<Bird>();
		Bird.materials = Enumerable.Range(0, 4).Select(i => new Material("frame" + i)).ToArray();
		bird.AddComponent<Renderer>().sharedMaterial = Bird.materials[0];
		bird.AddComponent<BirdBodyGuard>();
		model.BirdGraphcis = bird;

		model.PathContainer = new GameObject("PathContainer").transform;
		for (int i = 0; i < 3; i++) {
			var anchor = new GameObject("Segment" + i).transform;
			anchor.position = new Vector3(6 * i, 0, 0);
			anchor.parent = model.PathContainer;
		}
		model.Segments = new[] { 0f, 0.25f, -0.25f }.Select(Segment).ToArray();

		var floor = Box("Floor", 0, -3, 40, 1, "FixFooter");
		floor.AddComponent<Renderer>().sharedMaterial = new Material("floor");
		Floor = floor.AddComponent<SpeedFooter>();

		gui.ButtonAudio = Audio("ButtonAudio");
		gui.WindCutAudio = model.WindCutAudio = Audio("WindCutAudio");
		model.BirdDieAudio = Audio("BirdDieAudio");
		model.tweetAudio = Audio("tweetAudio");
		model.GameLoopMusic = Audio("GameLoopMusic");
		Engine.Frame();
	}

	// Runs one typed command as frames; an unknown line prints the commands and returns false.
	public static bool Run(string line) {
		var m = Regex.Match(line.Trim(), @"^(?:click (\d{1,5}) (\d{1,5})|(space|wait) (\d{1,6})|(escape))$");
		if (!m.Success) {
			Console.WriteLine(Help);
			return false;
		}
		if (m.Groups[1].Success)
			Input.click = new Vector2(int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value));
		if (m.Groups[3].Value == "space")
			Input.keys.Add(KeyCode.Space);
		if (m.Groups[5].Success)
			Input.keys.Add(KeyCode.Escape);
		for (int n = m.Groups[4].Success ? int.Parse(m.Groups[4].Value) : 1; n > 0 && !Application.quitted; n--)
			Engine.Frame();
		Input.keys.Clear();
		return true;
	}

	public static void Show() {
		var model = GameModel.getInstance();
		Console.WriteLine("screen: " + GUIModel.getInstance().CurrentScreen);
		GUI.drawn.ForEach(d => Console.WriteLine("  " + d));
		Console.WriteLine($"state: {model.CurrentState}  bird: {Bird.transform.position}  frame: {Bird.renderer.sharedMaterial.name}  floor offset: {Floor.renderer.material.offset.x:0.000}");
	}

	static void Main() {
		Build();
		Show();
		for (string line; !Application.quitted && (line = Console.ReadLine()) != null;)
			if (Run(line))
				Show();
	}
}
