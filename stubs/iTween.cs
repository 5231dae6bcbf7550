// Stands in for the iTween plug-in: MoveTo, ScaleTo and ValueTo, eased linearly, run as a component on the target.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeInOutSine, easeOutSine, easeOutBounce, linear }

	string _kind;
	Hashtable _args;
	float _elapsed;
	bool _begun, _local;
	Vector3 _from, _to;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move"); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale"); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value"); }

	static void Launch(GameObject target, Hashtable args, string kind)
	{
		if (kind != "value") {
			foreach (iTween old in target.GetComponents<iTween>()) {
				if (old._kind == kind) { old._args = null; Destroy(old); }
			}
		}
		iTween tw = target.AddComponent<iTween>();
		tw._kind = kind;
		tw._args = args;
	}

	float Get(string key, float def) { return _args.Contains(key) ? Convert.ToSingle(_args[key]) : def; }

	void Update()
	{
		if (_args == null) return;
		_elapsed += Time.deltaTime;
		float delay = Get("delay", 0), time = Get("time", 1);
		if (_elapsed < delay) return;
		if (!_begun) Begin();
		float t = time > 0 ? (_elapsed - delay) / time : 1;
		if (t > 0.9999f) t = 1;
		// Always linear: the easetype argument is never read here, whereas iTween applies the
		// named ease curve.
		Vector3 v = t < 1 ? _from + (_to - _from) * t : _to;
		if (_kind == "scale") transform.localScale = v;
		else if (_kind == "value") SendUpdate(v.x);
		else if (_local) transform.localPosition = v;
		else transform.position = v;
		// Finishes without any completion callback; iTween calls the method named by oncomplete
		// when a tween ends.
		if (t >= 1) { _args = null; Destroy(this); }
	}

	void Begin()
	{
		_begun = true;
		if (_kind == "scale") {
			_from = transform.localScale;
			_to = (Vector3)_args["scale"];
		} else if (_kind == "value") {
			_from = new Vector3(Get("from", 0), 0, 0);
			_to = new Vector3(Get("to", 0), 0, 0);
		} else {
			_local = _args.Contains("islocal") && (bool)_args["islocal"];
			_from = _local ? transform.localPosition : transform.position;
			_to = _args.Contains("position") ? (Vector3)_args["position"] : _from;
			// Only the x and y keys are read here; iTween's MoveTo also takes a z key.
			_to.x = Get("x", _to.x);
			_to.y = Get("y", _to.y);
		}
	}

	void SendUpdate(float value)
	{
		if (!_args.Contains("onupdate")) return;
		string method = (string)_args["onupdate"];
		GameObject target = _args.Contains("onupdatetarget") ? (GameObject)_args["onupdatetarget"] : gameObject;
		foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>()) {
			MethodInfo m = EngineHost.FindMethod(mb.GetType(), method, 1);
			if (m == null) continue;
			object arg = m.GetParameters()[0].ParameterType == typeof(int) ? (object)(int)value : value;
			m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, new object[] { arg }, null);
		}
	}
}
