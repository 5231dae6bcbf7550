/*
 * Shows a reward chest's level and progress bar and handles progress gains that level the chest
 * up. SetupHongLianReward only stores level and progress, and ShowHongLianReward displays them.
 * AddProgress runs a coroutine that adds progress, steps through every level-up with a short bar
 * animation, and saves the final level and progress to DataControl.
 */
using UnityEngine;
using System.Collections;

public class HongLianRewardControl : MonoBehaviour {

	public UILabel _chest_lv;
	public UITexture _progress_bar;
	public int _level;
	public int _progress;

	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
	    
	}

	public void SetupHongLianReward(int chest_level, int progress) {
		_level = chest_level;
		_progress = progress;
	}

	public void ShowHongLianReward() {
		gameObject.SetActive(true);
		_chest_lv.text = Localization.Get("ui_level") + _level;
		// The added 0.01 keeps a thin sliver visible when progress is 0.
		Utils.SetUITexturePercent(_progress_bar, (_progress + 0.01f) / Economicystem.GetHongLianRewardLevelupValue(_level));
	}

	public void AddProgress(int add) {
		StartCoroutine(AddProgressAsyc(add));
	}

	IEnumerator AddProgressAsyc(int add) {
		_progress += add;
		// Each pass spends the current level's threshold. With thresholds of 100 at level 1 and
		// 150 at level 2, progress 80 + 200 = 280 becomes 180 at level 2, then 30 at level 3. Each
		// pass fills the bar and waits 0.25 s.
		while(Economicystem.GetHongLianRewardLevelupValue(_level) <= _progress) {
			iTween.ValueTo(gameObject, iTween.Hash("from", _progress_bar.uvRect.size.x * 100, "to", 100, "time", 0.25f, "easetype", iTween.EaseType.easeInOutSine, "onupdate", "OnProgressUpdate"));
			_progress -= Economicystem.GetHongLianRewardLevelupValue(_level);
			_level += 1;
			_chest_lv.text = Localization.Get("ui_level") + _level;
			yield return new WaitForSeconds(0.25f);
		}
		// The remaining progress is then drawn from an empty bar, even when no level-up happened.
		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", _progress * 100f / Economicystem.GetHongLianRewardLevelupValue(_level), "time", 0.25f, "easetype", iTween.EaseType.easeInOutSine, "onupdate", "OnProgressUpdate"));

		DataControl.Instance.SetHongLianRewardLevel(_level);
		DataControl.Instance.SetHongLianRewardProgress(_progress);
	}

	private void OnProgressUpdate(int value) {
		// The bar never drops below 1%.
		Utils.SetUITexturePercent(_progress_bar, Mathf.Max(0.01f, value / 100f));
	}
}
