// Stand-in for iTween: MoveTo, MoveFrom, ScaleTo, ScaleFrom and PunchScale each add an iTween
// component to the target that moves its position or scale over "time" seconds (scaled time) in
// the frame loop, then sends "oncomplete" with "oncompleteparams" to "oncompletetarget" (else the
// target). A new tween of the same kind on an object replaces the running one.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	enum Kind { Move, Scale, Punch }

	Kind kind;
	bool isLocal;
	Vector3 from;
	Vector3 to;
	float duration;
	float elapsed;
	string easeType;
	string onComplete;
	object onCompleteParams;
	GameObject onCompleteTarget;
	bool running;

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Move, false);
	}

	public static void MoveFrom(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Move, true);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Scale, false);
	}

	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Scale, true);
	}

	public static void ScaleFrom(GameObject target, Vector3 scale, float time)
	{
		Hashtable args = new Hashtable();
		args.Add("scale", scale);
		args.Add("time", time);
		Launch(target, args, Kind.Scale, true);
	}

	public static void PunchScale(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Punch, false);
	}

	static void Launch(GameObject target, Hashtable args, Kind kind, bool reverse)
	{
		if (target == null) throw new ArgumentNullException("target");
		foreach (iTween old in target.GetComponents<iTween>())
		{
			if (old.running && (old.kind == kind || (old.kind != Kind.Move && kind != Kind.Move)))
				old.Stop();
		}

		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.isLocal = args.ContainsKey("islocal") && Convert.ToBoolean(args["islocal"]);
		// Only the keys read here take effect; others, such as delay, speed, looptype or onstart,
		// are ignored, though iTween honours them.
		tween.duration = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		tween.easeType = args.ContainsKey("easetype") ? args["easetype"].ToString() : "easeOutExpo";
		tween.onComplete = args["oncomplete"] as string;
		tween.onCompleteParams = args["oncompleteparams"];
		object completeTarget = args["oncompletetarget"];
		tween.onCompleteTarget = completeTarget is Component ? ((Component)completeTarget).gameObject : completeTarget as GameObject;

		Transform t = target.transform;
		Vector3 current;
		Vector3 given;
		if (kind == Kind.Move)
		{
			current = tween.isLocal ? t.localPosition : t.position;
			given = Value(args["position"], current, p => tween.isLocal ? p.localPosition : p.position);
		}
		else if (kind == Kind.Scale)
		{
			current = t.localScale;
			given = Value(args["scale"], current, p => p.localScale);
		}
		else
		{
			current = t.localScale;
			given = Value(args["amount"], Vector3.zero, p => p.localScale);
		}
		tween.from = reverse ? given : current;
		tween.to = reverse ? current : given;
		tween.running = true;
		if (reverse) tween.Apply(0f);
	}

	static Vector3 Value(object arg, Vector3 otherwise, Func<Transform, Vector3> read)
	{
		if (arg is Vector3) return (Vector3)arg;
		if (arg is Transform) return read((Transform)arg);
		if (arg is GameObject) return read(((GameObject)arg).transform);
		return otherwise;
	}

	void Update()
	{
		if (!running) return;
		elapsed += Time.deltaTime;
		float t = duration <= 0f ? 1f : Math.Min(1f, elapsed / duration);
		Apply(t);
		if (t < 1f) return;

		running = false;
		Destroy(this);
		if (string.IsNullOrEmpty(onComplete)) return;
		GameObject receiver = onCompleteTarget != null ? onCompleteTarget : gameObject;
		if (receiver != null)
			receiver.SendMessage(onComplete, onCompleteParams, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>A punch in progress gives the scale back when it is replaced.</summary>
	void Stop()
	{
		if (kind == Kind.Punch) Apply(1f);
		running = false;
		Destroy(this);
	}

	void Apply(float t)
	{
		if (kind == Kind.Punch)
		{
			// a damped shake around the start scale, back at the start when done
			float wave = (float)(Math.Sin(t * Math.PI * 3.0) * (1.0 - t));
			transform.localScale = from + to * wave;
			return;
		}
		Vector3 value = from + (to - from) * Ease(easeType, t);
		if (kind == Kind.Scale) transform.localScale = value;
		else if (isLocal) transform.localPosition = value;
		else transform.position = value;
	}

	static float Ease(string type, float t)
	{
		const float s = 1.70158f;
		switch (type)
		{
			case "linear":
				return t;
			case "easeInBack":
				return t * t * ((s + 1f) * t - s);
			case "easeOutBack":
				float u = t - 1f;
				return u * u * ((s + 1f) * u + s) + 1f;
			default:	// easeOutExpo, iTween's default
				// Every ease name other than the three above lands here and moves as easeOutExpo,
				// while iTween has its own curve for each of its many ease types.
				return t >= 1f ? 1f : 1f - (float)Math.Pow(2.0, -10.0 * t);
		}
	}
}
