using UnityEngine;

public class Bird : MonoBehaviour {
	public Material[] materials;
	private float changeInterval = 0.03F;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {		
		// Flaps only while alive and within the half second after the last press that GameModel
		// stamps into FlyStopTime.
		if(GameModel.getInstance().CurrentState != PlAYER_STATE.DIED && GameModel.getInstance().FlyStopTime > Time.time)
		{
			if (materials.Length == 0)
				return;
			//Set the material on the renderer
			int index = (int)(Time.time / changeInterval);
			// Cycles frames every 0.03 seconds; at Time.time 1.0 that is frame 33, which with 4
			// materials shows index 1.
			index = index % materials.Length;
			renderer.sharedMaterial = materials [index];
		}
	}
}
