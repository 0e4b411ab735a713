using UnityEngine;

/// <summary>
/// Root of a note prefab: its text lines and whether it shows. The lines are hidden while the note
/// is disabled or ItemNote.MasterEnabled is false.
/// </summary>
public class NormalNote : ItemNote {

	public TextMesh[] tm_texts;
	public int wordWrapLength = 20;

	bool _isEnabled = true;
	bool _isShown = true;

	public void setText(int index, string s) {
		setText(index, s, true);
	}

	public void setText(int index, string s, bool wordWrap) {
		if (s == null) {
			s = string.Empty;
		}
		tm_texts[index].text = wordWrap ? LocalizedTextUtils.WordWrap(s, wordWrapLength) : s;
	}

	public void enable(bool b) {
		_isEnabled = b;
		updateShown();
	}

	void LateUpdate() {
		updateShown();
	}

	void updateShown() {
		bool shouldShow = _isEnabled && MasterEnabled;
		if (shouldShow == _isShown) {
			return;
		}
		_isShown = shouldShow;
		foreach (TextMesh tm in tm_texts) {
			if (tm && tm.gameObject != gameObject) {
				tm.gameObject.SetActive(shouldShow);
			}
		}
	}
}
