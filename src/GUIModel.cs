/*
 * Draws the game's immediate-mode GUI and moves between its screens, on a virtual 800x1280 canvas.
 * CurrentScreen picks what OnGUI draws on each call. GameModel also reads and sets CurrentScreen,
 * so the two singletons share it as the game's screen state. The START and Try again buttons reset
 * the bird and the path, set the player to FLYING, then reset the score and the segments through
 * GameHistory.StartGame and GameModel.StartGame.
 */
using UnityEngine;

public enum ScreenList{
	INTRODUCTION,
	TAPTOPLAY,
	GAME_PLAY,
	PLAYER_FAIL,
}

public class GUIModel : MonoBehaviour {
	
	static GUIModel uniqueInstance;
	public ScreenList CurrentScreen = ScreenList.INTRODUCTION;
	public GUISkin GameSkin;
	public GUIStyle style;
	public float CoordinateOrigin = 0;
	public GameObject ButtonAudio;
	public GameObject WindCutAudio;
	public float ProgressBarValue = 0;
	
	public static float originalWidth = 800f; // origina width for mobile screen
	public static float originalHeight = 1280f; // origina height for mobile screen
	
	/// <summary>
	/// Stretches the 800x1280 layout to the real screen through GUI.matrix, which applies to later
	/// GUI calls. For example, a 400x640 screen gives a scale of 0.5, so a button at x=130 draws at
	/// x=65.
	/// </summary>
	public static void ScaleScreen ()
	{
		Vector3 scale;
		scale.x = Screen.width / originalWidth;
		scale.y = Screen.height / originalHeight;
		scale.z = 1;
		GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, scale);
	}
	
	// Is to enforce only a single instance of the GUIModel
	public static GUIModel getInstance(){
		// Lazily finds a GUIModel in the scene, or creates a GameObject with one, and keeps it
		// across scene loads. Later calls return the cached instance.
		if (!uniqueInstance){
			uniqueInstance = FindObjectOfType(typeof(GUIModel)) as GUIModel;
			if (!uniqueInstance)
			{
				GameObject container = new GameObject();
				container.name = "Player";
				uniqueInstance = container.AddComponent(typeof(GUIModel)) as GUIModel;
			}
			DontDestroyOnLoad(uniqueInstance);
		}
		return uniqueInstance;
	}
	
	void OnGUI(){			
		if(Input.GetKey(KeyCode.Escape))
			Application.Quit();		
		
		// Must run before any drawing so the whole screen uses the scaled coordinates.
		ScaleScreen();
		
		GUI.skin = GameSkin;
		
		switch (CurrentScreen) {
		case ScreenList.INTRODUCTION:			
			if (GUI.Button (new Rect (130f, 900f, 200, 100), "START", "Button")) {
				
				//Clear Position
				GameModel.getInstance ().BirdGraphcis.transform.localPosition = new Vector3 (0f, 0f, 0f);
				GameModel.getInstance ().BirdGraphcis.rigidbody.isKinematic = true;
				GameModel.getInstance ().PlayerCamera.position = Vector3.zero;
				GameModel.getInstance ().transform.position = Vector3.zero;
				GameModel.getInstance ().CurrentState = PlAYER_STATE.FLYING;
				
				// TAPTOPLAY waits here until GameModel.Update sees a touch or Space and switches
				// to GAME_PLAY.
				CurrentScreen = ScreenList.TAPTOPLAY;
				GameHistory.getInstance ().StartGame ();
				GameModel.getInstance ().StartGame ();
				
				PlayClickAudio ();
			}
			if (GUI.Button (new Rect (440f, 900f, 200, 100), "RATE", "Button")) {
				Application.OpenURL ("https://play.google.com/store/apps/details?id=com.talvonex.ironicsuperpants");
			}
			break;
		
		case ScreenList.TAPTOPLAY:			
			GUI.Box (new Rect (0f, 0f, originalWidth, originalHeight), "", "TapToPlay");			
			break;
		
		case ScreenList.GAME_PLAY:	
			GUI.Box (new Rect (550f, 10f, 403, 80), "" + GameHistory.getInstance ().CurrentScore, "SlimBar");
			break;
		
		case ScreenList.PLAYER_FAIL:			
			// The box is 600 wide at x=100, which centres it on the 800-wide canvas.
			GUI.Box (new Rect (200f / 2, 250f, originalWidth - 200, 600), "", "Dialogbox");
			
			GUI.Label (new Rect (200f, 380f, 340f, 100), "SCORE", "BrownText");
			GUI.Label (new Rect (200f, 450f, 340f, 100), "" + GameHistory.getInstance ().CurrentScore, "GreyText");
			
			if (GameHistory.getInstance ().HighScore > 0) {
				GUI.Label (new Rect (200f, 510f, 340f, 100), "BEST", "BrownText");
				GUI.Label (new Rect (200f, 590f, 340f, 100), "" + GameHistory.getInstance ().HighScore, "GreyText");
			}
			
			// GameModel stores CurrentScore into HighScore before this screen appears, so a new
			// best leaves the two equal, which is why the test uses >=.
			if (GameHistory.getInstance ().CurrentScore > 0 && GameHistory.getInstance ().CurrentScore >= GameHistory.getInstance ().HighScore)
				GUI.Label (new Rect (500f, 615f, 150f, 50), "", "New");
			
			// Does the same reset as START, except that it zeroes PathContainer's local position
			// instead of the camera.
			if (GUI.Button (new Rect (originalWidth - 300f, originalHeight - 350, 300, 100), "Try again", "Button")) {
				//Clear Position
				GameModel.getInstance ().BirdGraphcis.transform.localPosition = new Vector3 (0f, 0f, 0f);
				GameModel.getInstance ().BirdGraphcis.rigidbody.isKinematic = true;
				GameModel.getInstance ().PathContainer.localPosition = Vector3.zero;
				GameModel.getInstance ().transform.position = Vector3.zero;
				GameModel.getInstance ().CurrentState = PlAYER_STATE.FLYING;
				CurrentScreen = ScreenList.TAPTOPLAY;
				GameHistory.getInstance ().StartGame ();
				GameModel.getInstance ().StartGame ();
				
				PlayClickAudio ();
			}			
			break;
		}
	}
	
	void PlayClickAudio(){
		ButtonAudio.audio.Play();
	}
	
	void Update()
	{
		// Moves CoordinateOrigin toward zero at 3000 units per second and snaps it to zero once it
		// is within one frame's step. At 60 fps the step is 50, so 120 becomes 70, then 20, which
		// is snapped to 0 in that same frame.
		if (CoordinateOrigin > 0)
			CoordinateOrigin -= Time.deltaTime * 3000;
		if (CoordinateOrigin < 0)
			CoordinateOrigin += Time.deltaTime * 3000;
		if (Mathf.Abs (CoordinateOrigin) < Time.deltaTime * 3000)
			CoordinateOrigin = 0f;
	}
}
