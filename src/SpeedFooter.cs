using UnityEngine;

public class SpeedFooter : MonoBehaviour {
	
	public float scrollSpeed = 0.15f;
	private float offset;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(GUIModel.getInstance().CurrentScreen == ScreenList.GAME_PLAY)
		{
			if(GameModel.getInstance().CurrentState == PlAYER_STATE.FLYING)
			{
				// The floor texture scrolls only while the bird is flying in play, so it freezes
				// on a wound or death.
				offset += Time.deltaTime * scrollSpeed; 
				renderer.material.SetTextureOffset("_MainTex", new Vector2(offset, 0));
			}
		}
	}
}
