// Stand-in for the iTween library: a small working replacement for the four tweens the game calls.
// Each tween is a component on its target, so it dies with it, and runs over `time` seconds of frames;
// easetype is ignored (moves and scales are linear).
using Math = System.Math;
using Convert = System.Convert;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	string kind;
	float time, elapsed;
	Vector3 start, end, amount;

	public static Hashtable Hash (params object[] args) {
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo (GameObject target, Hashtable args) {
		Add(target, "move", args, target.transform.position).end = (Vector3)args["position"];
	}

	public static void ScaleTo (GameObject target, Hashtable args) {
		iTween tween = Add(target, "scale", args, target.transform.localScale);
		tween.end = new Vector3(tween.amount.x, tween.amount.y, tween.start.z);
	}

	public static void ShakePosition (GameObject target, Hashtable args) {
		Add(target, "shakePosition", args, target.transform.position);
	}

	public static void ShakeRotation (GameObject target, Hashtable args) {
		Add(target, "shakeRotation", args, target.transform.localEulerAngles);
	}

	static iTween Add (GameObject target, string kind, Hashtable args, Vector3 start) {
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.start = start;
		tween.time = Number(args, "time");
		tween.amount = new Vector3(Number(args, "x"), Number(args, "y"), Number(args, "z"));
		return tween;
	}

	static float Number (Hashtable args, string key) {
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : 0;
	}

	void Update () {
		elapsed += Time.deltaTime;
		float t = Math.Min(elapsed / time, 1);
		Vector3 shake = t < 1 ? new Vector3(Random.Range(-amount.x, amount.x), Random.Range(-amount.y, amount.y), Random.Range(-amount.z, amount.z)) : new Vector3();
		if (kind == "move")
			transform.position = Vector3.Lerp(start, end, t);
		else if (kind == "scale")
			transform.localScale = Vector3.Lerp(start, end, t);
		else if (kind == "shakePosition")
			transform.position = start + shake;
		else
			transform.localEulerAngles = start + shake;
		if (t >= 1)
			Destroy(this);
	}
}
