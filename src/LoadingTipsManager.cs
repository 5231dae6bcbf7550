/*
 * Lazily creates a single tip store that loads localized loading tips on first access and returns
 * one at random. Init runs only on the first GetInstance call and reads the keys loading_tip_0
 * through loading_tip_34, 35 tips in all.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadingTipsManager {
    private static LoadingTipsManager instance;
	List<string> _tips = new List<string>();
    public static LoadingTipsManager GetInstance() {
        if(instance == null) {
            instance = new LoadingTipsManager();
            instance.Init();
        }

        return instance;
    }

    void Init() {
		for(int i = 0; i <= 34; ++i) {
			_tips.Add(Localization.Get("loading_tip_" + i));
		}
    }

	public string GetRadomTip() {
		int count = _tips.Count;
		// The int overload of Random.Range excludes its maximum, so the index falls in 0..count-1.
		int index = UnityEngine.Random.Range(0, count);
		return _tips[index];
	}
}
