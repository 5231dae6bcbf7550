/*
 * Shows a list of localized chat lines one at a time and hides the panel after the last one. The
 * constructor sets Instance.
 */
using UnityEngine;

public class ChatEventControl : MonoBehaviour {
	public static ChatEventControl Instance;
	public GameObject _chat_panel;
	public UILabel _chat_label;
	string[] _chats;
	int _cur;

	public ChatEventControl() {
		Instance = this;
	}

	public void ShowEvent(string[] chats, GameObject map) {
		_chats = chats;
		_cur = 0;
		// The first line shows at once, so chats must hold at least one key.
		_chat_label.text = Localization.Get(_chats[0]);
		_chat_panel.SetActive(true);
	}

	public void OnClickNext() {
		_cur++;
		if (_cur < _chats.Length) {
			_chat_label.text = Localization.Get(_chats[_cur]);
		} else {
			_chat_panel.SetActive(false);
		}
	}
}
