/*
 * Keeps the title root across scene loads. When any scene after index 1 loads, it drops its
 * AudioListener, fades out over one second and then destroys itself.
 */
using UnityEngine;

public class TitleScreen : MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad(transform.root.gameObject);
	}
	
	void OnLevelWasLoaded(int level)
	{
		if (level != 0 && level != 1)
		{
			Destroy(GetComponent<AudioListener>());
			iTween.ColorTo(gameObject, iTween.Hash("a", 0, "time", 1f, "oncomplete", "onFadedOut"));
		}
	}
	
	void onFadedOut()
	{
		Destroy(gameObject);
	}
}
