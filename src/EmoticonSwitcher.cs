using UnityEngine;

namespace Emoticon {
	public enum EmotionType {
		None,
		Happy,
		Angry,
		Wait
	}
}

/// <summary>
/// The mood icon over a customer: hidden for None, else r_icon shows the texture of that mood
/// (t_icons is indexed by Emoticon.EmotionType).
/// </summary>
public class EmoticonSwitcher : MonoBehaviour {

	public Renderer r_icon;
	public Texture[] t_icons;
	public Emoticon.EmotionType currentEmoticon;

	public void setEmoticon(Emoticon.EmotionType et) {
		currentEmoticon = et;
		r_icon.gameObject.SetActive(et != Emoticon.EmotionType.None);
		if (t_icons != null && (int)et < t_icons.Length && t_icons[(int)et] != null) {
			r_icon.material.mainTexture = t_icons[(int)et];
		}
	}
}
