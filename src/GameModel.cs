/*
 * Runs the player's flight and the scrolling track as a singleton shared with GUIModel and
 * GameHistory. In FLYING, each frame tilts the bird from its vertical velocity, scrolls
 * PathContainer left during GAME_PLAY and waits in TAPTOPLAY for a first touch or Space. After
 * that, the bird rises while input is held and sinks otherwise. Trigger hits passed to
 * BirdCollided move the state to WOUNDED or DIED, add score and chain the next track segment.
 * StartGame clears the old segments and spawns a random first one.
 */
using UnityEngine;

public enum PlAYER_STATE{
	IDLE,
	FLYING,
	WOUNDED,
	DIED,
}

public class GameModel : MonoBehaviour {	
	static GameModel uniqueInstance;
	public PlAYER_STATE CurrentState = PlAYER_STATE.FLYING;
	public Transform PlayerCamera;
	public Transform PathContainer;
	
	public GameObject BirdGraphcis;
	
	public GameObject WindCutAudio;
	public GameObject BirdDieAudio;
	
	public GameObject[] Segments;
	public GameObject[] Effects;	
	public int CurrentSegmentIndex = 0;
	public GameObject tweetAudio;
	public GameObject GameLoopMusic;
	/// <summary>
	/// Set to half a second past the latest input; the Bird component animates its materials only
	/// while Time.time is below it.
	/// </summary>
	public float FlyStopTime = 0f;
	
	
	// Is to enforce only a single instance of the GameModel
	public static GameModel getInstance(){
		if (!uniqueInstance){
			uniqueInstance = FindObjectOfType(typeof(GameModel)) as GameModel;
			if (!uniqueInstance)
			{
				GameObject container = new GameObject();
				container.name = "Player";
				uniqueInstance = container.AddComponent(typeof(GameModel)) as GameModel;
			}
			DontDestroyOnLoad(uniqueInstance);
		}
		return uniqueInstance;
	}
	
	public void StartGame(){
		foreach(GameObject go in GameObject.FindGameObjectsWithTag("Segment")){
			Destroy(go);
		}
		// The int overload of Random.Range excludes its maximum, so with 5 segments this picks 0
		// to 3.
		CurrentSegmentIndex = Random.Range(0, Segments.Length - 1);
		// WillRestore is true so PathContainer is shifted to line the chosen slot up with
		// Segment0.
		GenerateSegment(CurrentSegmentIndex.ToString(), true);
	}
	// Use this for initialization
	void Start () {		
		FlyStopTime = 0f;
	}
	
	// Update is called once per frame
	void Update () {
		switch(CurrentState){
		case PlAYER_STATE.IDLE:
			break;
		case PlAYER_STATE.WOUNDED:			
			break;
		case PlAYER_STATE.FLYING:
			float tilted;
			
			Vector3 velocity = BirdGraphcis.rigidbody.velocity;			
			// Maps vertical speed from -2.5 to -4 onto 0 to 1. For example, -3.25 gives -0.75 /
			// -1.5 = 0.5, a -50 degree tilt. Any speed of -2.5 or above leaves the bird level.
			tilted = (Mathf.Clamp(velocity.y, -4.0f, -2.5f) - (-2.5f))/(-4f + 2.5f);			
			BirdGraphcis.transform.localEulerAngles = new Vector3(0,0,-tilted * 100);			
			
			if(GUIModel.getInstance().CurrentScreen == ScreenList.GAME_PLAY)
			{
				// Scrolls the path one unit per second, independent of frame rate.
				PathContainer.position = new Vector3(PathContainer.position.x - Time.deltaTime * 1, PathContainer.position.y, PathContainer.position.z);				
			}
			
			if(GUIModel.getInstance().CurrentScreen == ScreenList.TAPTOPLAY && ((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) || Input.GetKey(KeyCode.Space)))
			{
				GUIModel.getInstance().CurrentScreen = ScreenList.GAME_PLAY;
				
				if(!GameLoopMusic.audio.isPlaying){
					GameLoopMusic.audio.Play();
				}
			}
			
			// Leaves Update so the bird does not move before the first tap.
			if(GUIModel.getInstance().CurrentScreen == ScreenList.TAPTOPLAY){
				return;
			}
				
			// Any touch counts, not only a new one. Holding lifts the bird 1.5 units per second
			// and keeps FlyStopTime refreshed.
			if(Input.touchCount > 0 || Input.GetKey(KeyCode.Space))
			{		
				FlyStopTime = Time.time + 0.5f;	
				BirdGraphcis.transform.position = new Vector3(BirdGraphcis.transform.position.x, BirdGraphcis.transform.position.y + (Time.deltaTime * 1.5f), BirdGraphcis.transform.position.z);
			}
			else{
				BirdGraphcis.transform.position = new Vector3(BirdGraphcis.transform.position.x, BirdGraphcis.transform.position.y - (Time.deltaTime * 1.5f), BirdGraphcis.transform.position.z);
			}
			break;
		}
	}
	
	void JumpUp(){
		GUIModel.getInstance().CurrentScreen = ScreenList.GAME_PLAY;
		BirdGraphcis.rigidbody.isKinematic = false;
		BirdGraphcis.rigidbody.velocity = new Vector3(0, 3f, 0f);
		
		WindCutAudio.audio.Play();
	}
		
	/// <summary>
	/// Receives trigger hits from the bird body and acts on the other collider's tag.
	/// </summary>
	public void BirdCollided(Collider other){
		print(other.tag);
		switch (other.tag) {
		case "Obstacle":
			
			// Only the first obstacle hit counts. It hands the bird to physics so it falls, plays
			// the hit sound, shakes the camera, and WOUNDED stops Update from moving it.
			if(CurrentState == PlAYER_STATE.FLYING)
			{
				BirdGraphcis.rigidbody.isKinematic = false;
				BirdDieAudio.audio.Play();
			
				iTween.ShakePosition(PlayerCamera.gameObject, iTween.Hash("x", 0.1f, "time", 0.5f));
				
				CurrentState = PlAYER_STATE.WOUNDED;
			}
			break;
		case "FixFooter":
			
			// Hitting the ground ends the run. The sound and shake are skipped if an obstacle
			// already played them. HighScore keeps only a larger value.
			if(CurrentState != PlAYER_STATE.WOUNDED)
			{
				BirdDieAudio.audio.Play();			
				iTween.ShakePosition(PlayerCamera.gameObject, iTween.Hash("x", 0.1f, "time", 0.5f));			
			}
			
			GameLoopMusic.audio.Stop();
			CurrentState = PlAYER_STATE.DIED;
			
			GUIModel.getInstance().CurrentScreen = ScreenList.PLAYER_FAIL;
			
			BirdGraphcis.rigidbody.isKinematic = true;
			print(BirdGraphcis.rigidbody.isKinematic);
			
			GameHistory.getInstance().HighScore = GameHistory.getInstance().CurrentScore;  
			break;
			
		case "ScoreCross":
			GameHistory.getInstance().CurrentScore ++;
			tweetAudio.audio.Play();
			break;
		case "SegmentCollider":
			//Segment Updation is here
			other.gameObject.collider.isTrigger  = false;
			if(GameObject.Find (CurrentSegmentIndex.ToString()) != null)
				Destroy(GameObject.Find (CurrentSegmentIndex.ToString()), 5f);
			
			int rootIndex = CurrentSegmentIndex;
			// Wraps the index, so with 4 segments, 3 goes to 0. A wrap restores PathContainer to
			// line up with slot 0.
			int calculatedIndex = (CurrentSegmentIndex + 1) % Segments.Length;
			CurrentSegmentIndex = calculatedIndex;			
			
			if(rootIndex == Segments.Length - 1)
			{
				GenerateSegment(calculatedIndex.ToString(), true);
			}else{
				GenerateSegment(calculatedIndex.ToString(), false);
			}
			break;
		}//End of switch
	}//End of method
	
	/// <summary>
	/// Clones the segment named SegmentName at its own pose and gives it that name so later Find
	/// calls by index locate it. It then places the clone at the origin of slot
	/// PathContainer/SegmentN.
	/// </summary>
	public void GenerateSegment(string SegmentName, bool WillRestore){		
		Transform segmentModel = GetSegmentByName(SegmentName);
		GameObject segmentGo = (GameObject) Instantiate(segmentModel.gameObject, segmentModel.position, segmentModel.rotation);
		segmentGo.name = SegmentName;
		segmentGo.transform.parent = GameObject.Find ("PathContainer/Segment" + SegmentName).transform;
		segmentGo.transform.localScale = Vector3.one;
		segmentGo.transform.localPosition = Vector3.zero;
		
		if(WillRestore)
		{
			PathContainer.position = Vector3.zero;
			
			// PathContainer is zeroed first so the offset ignores the current scroll. If Segment0
			// is at x=0 and Segment2 at x=20, the offset is -20, moving slot 2 to where slot 0
			// was.
			float offsetX = GameObject.Find ("PathContainer/Segment0").transform.position.x - GameObject.Find ("PathContainer/Segment" + SegmentName).transform.position.x;
			
			PathContainer.position = new Vector3(offsetX, 0, 0);
		}
	}
	
	/// <summary>
	/// Linear search by object name that returns null when no segment matches.
	/// </summary>
	public Transform GetSegmentByName(string Name){
		//Iterate the available segments
		for(int i = 0; i < Segments.Length; i++){
			if(Segments[i].name == Name)
				return Segments[i].transform;
		}
		
		return null;
	}
}
