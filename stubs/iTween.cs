// STAND-IN for iTween, an outside tweening library: MoveTo moves an object to a world position
// (or only to a height, with "y") over "time" seconds through the engine's frames; "transition"
// easeOutQuad eases, anything else is linear. There is no time scale here, so "ignoretimescale"
// changes nothing.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	Vector3 from, to;
	float duration, elapsed;
	bool easeOutQuad;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween tween = target.GetComponent<iTween>() ?? target.AddComponent<iTween>();
		tween.from = target.transform.position;
		tween.to = args.Contains("position") ? (Vector3)args["position"] : tween.from;
		if (args.Contains("y")) tween.to.y = Convert.ToSingle(args["y"]);
		tween.duration = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
		tween.elapsed = 0;
		tween.easeOutQuad = (args["transition"] as string) == "easeOutQuad";
		tween.enabled = true;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float t = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
		if (easeOutQuad) t = 1 - (1 - t) * (1 - t);
		transform.position = from + (to - from) * t;
		if (t >= 1) enabled = false;
	}
}
