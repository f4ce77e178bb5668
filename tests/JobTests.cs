using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds the example's scene afresh and drives it with the typed commands.
public class JobTests {
	/// <summary>
	/// Collects everything written to the console; Played counts the "audio: name" lines that
	/// AudioSource.Play prints, so a sound played twice counts 2.
	/// </summary>
	readonly StringWriter log = new StringWriter();
	static GameModel Model => GameModel.getInstance();
	static ScreenList Screen => GUIModel.getInstance().CurrentScreen;
	static int Score => GameHistory.getInstance().CurrentScore;
	static string Drawn => string.Join("|", GUI.drawn);
	static Transform BirdAt => Game.Bird.transform;

	public JobTests() {
		// A new empty temp file for each test, so a best score saved by another test or found in
		// the home folder never shows here; an empty file loads as no keys, which GetInt reads as
		// 0.
		PlayerPrefs.path = Path.GetTempFileName();
		Console.SetOut(log);
		Game.Build();
	}

	static void Run(params string[] lines) {
		foreach (var line in lines)
			Assert.True(Game.Run(line));
	}

	// START, then the tap that begins the run.
	static void Play() => Run("click 100 475", "space 1");

	// Holds the bird near y 0, through the gaps, for some frames or until done.
	static void Hover(int frames, Func<bool> done = null) {
		// Each pass runs two frames, one holding space and one released, so i steps by 2 and
		// Hover(200) makes 100 presses; done is checked before each pass, and a null done never
		// ends it early.
		for (int i = 0; i < frames && done?.Invoke() != true; i += 2)
			Run("space 1", "wait 1");
	}

	int Played(string sound) => Regex.Matches(log.ToString(), "audio: " + sound).Count;

	[Fact]
	public void TitleStartNeedsTheScaledClick() {
		Assert.Equal("Button: START|Button: RATE", Drawn);
		// A tap on the title, at GameModel's default FLYING, leaves the title to START.
		Model.CurrentState = PlAYER_STATE.FLYING;
		Run("space 1");
		Assert.Equal(ScreenList.INTRODUCTION, Screen);
		BirdAt.position = new Vector3(0, 2, 0);
		GameHistory.getInstance().CurrentScore = 4;
		// This point lies below the 640 pixel high screen that Build sets, so no button takes it
		// and the title stays up.
		Run("click 260 950");
		Assert.Equal(ScreenList.INTRODUCTION, Screen);
		Run("click 100 475");
		Assert.Equal(ScreenList.TAPTOPLAY, Screen);
		Assert.Equal(PlAYER_STATE.FLYING, Model.CurrentState);
		Assert.Equal(0f, BirdAt.position.y);
		Assert.True(Game.Bird.rigidbody.isKinematic);
		Assert.Equal(0, Score);
		Assert.Equal(0f, GameObject.FindGameObjectsWithTag("Segment").Single().transform.position.x);
		Assert.Equal(1, Played("ButtonAudio"));
	}

	[Fact]
	public void RateOpensTheStorePage() {
		Run("click 270 475");
		Assert.StartsWith("https://", Application.url);
	}

	[Fact]
	public void TapStartsTheRunThenSpaceRaisesAndReleaseLowers() {
		Run("click 100 475", "wait 10");
		float x = Model.PathContainer.position.x;
		Assert.Equal(ScreenList.TAPTOPLAY, Screen);
		Run("space 60");
		Assert.Equal(ScreenList.GAME_PLAY, Screen);
		Assert.Equal(1.5f, BirdAt.position.y, 3);
		// 59/60 is 59 frames of 1/60 s at one unit a second, so the path is expected to stand
		// still on the frame of the first press.
		Assert.Equal(x - 59 / 60f, Model.PathContainer.position.x, 3);
		Run("wait 30", "space 1");
		Assert.Equal(0.775f, BirdAt.position.y, 3);
		Assert.Equal(0f, BirdAt.localEulerAngles.z);
		Assert.Equal(1, Played("GameLoopMusic"));
	}

	[Fact]
	public void WingsFlapAfterAPressAndTheFloorScrolls() {
		Play();
		// Select is lazy, so the ten frames run only when Distinct enumerates it on the next line,
		// once, each yielding the material shown after that frame.
		var frames = Enumerable.Range(0, 10).Select(i => { Run("space 1"); return Game.Bird.renderer.sharedMaterial.name; });
		Assert.Equal(4, frames.Distinct().Count());
		Run("wait 31");
		var frame = Game.Bird.renderer.sharedMaterial.name;
		float offset = Game.Floor.renderer.material.offset.x;
		Run("wait 5");
		Assert.Equal(frame, Game.Bird.renderer.sharedMaterial.name);
		Assert.True(Game.Floor.renderer.material.offset.x > offset);
	}

	[Fact]
	public void PassingAGapScoresAndTweets() {
		Play();
		Hover(200);
		Assert.Equal(1, Score);
		Assert.Equal(1, Played("tweetAudio"));
		Assert.Equal("SlimBar: 1", Drawn);
	}

	[Fact]
	public void PipeWoundsAndFreezesTheFloorThenTheGroundKillsWithoutASecondCrash() {
		Play();
		// Holds space for up to 300 frames so the bird climbs into a pipe; the loop stops on the
		// first frame the state leaves FLYING.
		for (int i = 0; i < 300 && Model.CurrentState == PlAYER_STATE.FLYING; i++)
			Run("space 1");
		Assert.Equal(PlAYER_STATE.WOUNDED, Model.CurrentState);
		Assert.False(Game.Bird.rigidbody.isKinematic);
		float offset = Game.Floor.renderer.material.offset.x;
		Run("wait 1");
		Assert.NotEqual(0f, Model.PlayerCamera.position.x);
		Assert.Equal(offset, Game.Floor.renderer.material.offset.x);
		Run("wait 90");
		Assert.Equal(PlAYER_STATE.DIED, Model.CurrentState);
		Assert.Equal(ScreenList.PLAYER_FAIL, Screen);
		Assert.True(Game.Bird.rigidbody.isKinematic);
		Assert.False(Model.GameLoopMusic.audio.isPlaying);
		Assert.Equal(1, Played("BirdDieAudio"));
		Assert.Equal("Dialogbox: |BrownText: SCORE|GreyText: 0|Button: Try again", Drawn);
	}

	[Fact]
	public void DirectCrashPlaysTheDieSound() {
		Play();
		Run("wait 100");
		Assert.Equal(PlAYER_STATE.DIED, Model.CurrentState);
		Assert.Equal(1, Played("BirdDieAudio"));
		Assert.NotEqual(0f, Model.PlayerCamera.position.x);
	}

	[Fact]
	public void BestScoreIsShownKeptAndOnlyRaised() {
		Play();
		Hover(200);
		Run("wait 100");
		Assert.Equal("Dialogbox: |BrownText: SCORE|GreyText: 1|BrownText: BEST|GreyText: 1|New: |Button: Try again", Drawn);
		Run("click 300 490");
		Assert.Equal(ScreenList.TAPTOPLAY, Screen);
		Assert.Equal(PlAYER_STATE.FLYING, Model.CurrentState);
		Assert.Equal(0f, BirdAt.position.y);
		Assert.Equal(0, Score);
		Run("wait 1");
		Assert.Equal(0f, GameObject.FindGameObjectsWithTag("Segment").Single().transform.position.x);
		// Rebuilding keeps PlayerPrefs.path, so the second run reads the best of 1 saved by the
		// first; a score of 0 must leave it at 1 and drop the New line.
		Game.Build();
		Play();
		Run("wait 100");
		Assert.Equal("Dialogbox: |BrownText: SCORE|GreyText: 0|BrownText: BEST|GreyText: 1|Button: Try again", Drawn);
		Assert.Equal("HighScore=1", File.ReadAllText(PlayerPrefs.path).Trim());
	}

	[Fact]
	public void PathGrowsSegmentBySegmentAndWrapsToZero() {
		Play();
		// The copies are named 0, 1 and 2 by Game.Segment; the copy named 2 is expected under
		// anchor Segment2 at the anchor's x, and the End box of the copy under Segment1 is
		// expected to be no longer a trigger.
		Hover(1200, () => Model.CurrentSegmentIndex == 2);
		var next = GameObject.Find("2");
		Assert.Equal("Segment2", next.transform.parent.gameObject.name);
		Assert.Equal(next.transform.parent.position.x, next.transform.position.x);
		Assert.False(GameObject.Find("PathContainer/Segment1/1/End").collider.isTrigger);
		Hover(1200, () => Model.CurrentSegmentIndex != 2);
		// Wrapping is expected to bring the index and the container back to about x 0, within one
		// decimal, while the copy named 2 stays until later frames remove it.
		Assert.Equal(0, Model.CurrentSegmentIndex);
		Assert.Equal(0f, Model.PathContainer.position.x, 1);
		Assert.Equal(0f, GameObject.Find("0").transform.position.x, 1);
		Assert.NotNull(GameObject.Find("2"));
		Hover(310);
		Assert.Null(GameObject.Find("2"));
	}

	[Fact]
	public void EscapeQuitsWhilePlaying() {
		Play();
		Run("escape");
		Assert.True(Application.quitted);
	}

	[Fact]
	public void SingletonsFindTheSceneOrMakeOne() {
		Component[] Instances() => new Component[] { Model, GUIModel.getInstance(), GameHistory.getInstance() };
		Assert.All(Instances(), c => Assert.Equal("Game", c.gameObject.name));
		// Destroy only queues the holder, which is killed at the end of the next frame; after that
		// each getInstance is expected to return a component on an object named Player.
		UnityEngine.Object.Destroy(GameObject.Find("Game"));
		Run("wait 1");
		Assert.All(Instances(), c => Assert.Equal("Player", c.gameObject.name));
	}

	[Fact]
	public void CoordinateOriginStepsToZeroWithoutOvershoot() {
		var gui = GUIModel.getInstance();
		// Worked steps: 120 becomes 70 after one frame and 0 after the next, a step of 50 that
		// stops at 0 instead of reaching -30; a negative start also lands on 0.
		gui.CoordinateOrigin = 120;
		Run("wait 1");
		Assert.Equal(70f, gui.CoordinateOrigin, 3);
		Run("wait 1");
		Assert.Equal(0f, gui.CoordinateOrigin);
		gui.CoordinateOrigin = -10;
		Run("wait 1");
		Assert.Equal(0f, gui.CoordinateOrigin);
	}
}
