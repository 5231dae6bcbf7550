// Stands in for the NGUI plug-in: widgets, drag and drop, TweenAlpha and Localization.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int width = 100, height = 100, depth;
	public float alpha { get { return color.a; } set { color.a = value; } }
	public virtual Texture mainTexture { get { return null; } set { } }
}

public class UITexture : UIWidget
{
	public Texture mTexture;
	public Rect uvRect = new Rect(0, 0, 1, 1);
	public override Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UILabel : UIWidget
{
	public string text;
}

public class UIDragDropItem : MonoBehaviour
{
	protected virtual void StartDragging() { }
	protected virtual void OnDragDropRelease(GameObject surface) { }
	// Host calls (not NGUI API): the pointer starts a drag; the drag ends over surface (null: over nothing).
	public void HostStartDrag() { StartDragging(); }
	public void HostRelease(GameObject surface) { OnDragDropRelease(surface); }
}

public class TweenAlpha : MonoBehaviour
{
	UIWidget _widget;
	float _from, _to, _duration, _elapsed;
	bool _running;

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha tw = go.GetComponent<TweenAlpha>();
		if (tw == null) tw = go.AddComponent<TweenAlpha>();
		tw._widget = go.GetComponent<UIWidget>();
		tw._from = tw._widget != null ? tw._widget.alpha : 1;
		tw._to = alpha;
		tw._duration = duration;
		tw._elapsed = 0;
		tw._running = duration > 0;
		if (!tw._running) tw.Apply(1);
		return tw;
	}

	void Update()
	{
		if (!_running) return;
		_elapsed += Time.deltaTime;
		float t = _elapsed / _duration;
		_running = t < 0.9999f;
		Apply(_running ? t : 1);
	}

	void Apply(float t)
	{
		if (_widget != null) _widget.alpha = t < 1 ? _from + (_to - _from) * t : _to;
	}
}

public static class Localization
{
	public static string language = "English";
	static Dictionary<string, string> _values;

	public static string Get(string key)
	{
		if (_values == null) {
			_values = new Dictionary<string, string>();
			string path = Path.Combine(System.AppContext.BaseDirectory, "Resources", "Localization.txt");
			if (File.Exists(path)) {
				string[] lines = File.ReadAllLines(path);
				for (int n = 1; n < lines.Length; n++) {
					int i = lines[n].IndexOf(',');
					// Each value is the rest of the line after its first comma, whatever language
					// is set; NGUI's Localization reads the column of the current language.
					if (i > 0) _values[lines[n].Substring(0, i)] = lines[n].Substring(i + 1);
				}
			}
		}
		string v;
		return _values.TryGetValue(key, out v) ? v : key;
	}
}
