/*
 * UI helpers: a tip label that fades after the latest tip, prefab instantiation, child removal,
 * texture cropping, grouped numbers and map item depth.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

public class Utils : MonoBehaviour {
	public static Utils Instance;
	public UILabel _tip_label;
	// Counts the tips, so that only the latest one fades out.
	int _tip_count;

	public Utils() {
		Instance = this;
	}

	public void ShowTip(string text, int type) {
		_tip_label.text = text;
		TweenAlpha.Begin(_tip_label.gameObject, 0, 1);
		// E.g. tips at 0 s and 1 s: the first HideTip wakes at 2 s with count 1 against 2 and does
		// nothing; the second fades the label at 3 s.
		_tip_count++;
		StartCoroutine(HideTip(_tip_count));
	}

	IEnumerator HideTip(int count) {
		yield return new WaitForSeconds(2);
		if (count == _tip_count) {
			TweenAlpha.Begin(_tip_label.gameObject, 0.5f, 0);
		}
	}

	public GameObject QuickInstantiate(GameObject prefab, Transform parent) {
		GameObject go = Instantiate(prefab);
		go.transform.SetParent(parent);
		go.SetActive(true);
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		return go;
	}

	public static void ClearChildren(Transform parent) {
		for (int i = parent.childCount - 1; i >= 0; i--) {
			Destroy(parent.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// Sets both x scale and UV width to p; from uv.x 0, p 0.5 shows the left half at half width.
	/// </summary>
	public static void SetUITexturePercent(UITexture tex, float p) {
		Vector3 scale = tex.transform.localScale;
		tex.transform.localScale = new Vector3(p, scale.y, scale.z);
		Rect uv = tex.uvRect;
		tex.uvRect = new Rect(uv.x, uv.y, p, uv.height);
	}

	public static string GetNumberStr(int number) {
		return number.ToString("N0", CultureInfo.InvariantCulture);
	}

	public static int GetMapItemDepth(float y, bool is_ground) {
		// E.g. y 100 gives 4900 for ground and 4901 otherwise.
		return 5000 - (int)y + (is_ground ? 0 : 1);
	}
}
