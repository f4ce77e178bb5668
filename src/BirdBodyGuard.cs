using UnityEngine;

public class BirdBodyGuard : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Every trigger the bird's body touches is routed to GameModel, which decides by the other
	/// collider's tag.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{		
		GameModel.getInstance().BirdCollided(other);
	}
}
