// A small replacement for the iTween animation library, written from the game's one call: Hash and ShakePosition.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	static System.Random rng = new System.Random();
	Vector3 origin, amount;
	float end;

	// Pairs of name and value.
	public static Hashtable Hash(params object[] args) {
		var table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	// For "time" seconds the target stands each frame at a random offset of up to "x", "y" and "z"
	// around where it stood, then it is put back there.
	public static void ShakePosition(GameObject target, Hashtable args) {
		var shake = target.AddComponent<iTween>();
		shake.origin = target.transform.position;
		shake.amount = new Vector3(Get(args, "x"), Get(args, "y"), Get(args, "z"));
		shake.end = Time.time + Get(args, "time");
	}

	static float Get(Hashtable args, string name) => args.ContainsKey(name) ? Convert.ToSingle(args[name]) : 0;

	static float Random(float amount) => (float)(rng.NextDouble() * 2 - 1) * amount;

	void Update() {
		if (Time.time >= end) {
			transform.position = origin;
			Destroy(this);
		} else
			transform.position = origin + new Vector3(Random(amount.x), Random(amount.y), Random(amount.z));
	}
}
