/*
 * A single audio hub that holds one background-music source and one effects source and exposes
 * them through static methods that read static fields set in Awake. Awake keeps one instance alive
 * across scenes, adds any missing sources, and then replays the mute states saved in PlayerPrefs
 * by calling the toggles. Muting stores the volume before zeroing it so that unmuting can restore
 * it, and ToggleSound raises OnToggleSound for listeners such as AudioSourceController. Effect
 * playback is skipped while sound is off and scales its volumes by the effects source volume.
 */
using UnityEngine;

//handles all audio
public class AudioController : MonoBehaviour {

    public delegate void AudioController_ToggleHandler(bool toggleOn);
    /// <summary>
    /// Raised by ToggleSound with the new sound state, after the effects volume has already been
    /// zeroed or restored.
    /// </summary>
    public static event AudioController_ToggleHandler OnToggleSound;
	

    /// <summary>
    /// The instance every static method reads; it stays null until an Awake runs, so static calls
    /// made before then have nothing to use.
    /// </summary>
    static AudioController _AudioController;

	
	/// <summary>
	/// Static copies of the inspector sources, so static callers need no instance reference.
	/// </summary>
	static AudioSource _Audio_BGM;
	static AudioSource _Audio_SFX; //OneShot for most cases
	
	public AudioSource as_BGM;
	public AudioSource as_SFX;
	
    public float soundVolume = 1.0f;
    public bool isMusicOn = true;
    public bool isSoundOn = true;
	
	public AudioClip[] BGMs;
	public AudioClip[] SFXs;
	
	/// <summary>
	/// Volumes captured when muting and restored when unmuting; they start at 0.
	/// </summary>
	float _beforeMuteMusicVolume;
	float _beforeMuteSoundVolume;

    /// <summary>
    /// Requests set by the static async methods and carried out, then cleared, in the next Update.
    /// </summary>
    bool _toAsyncPlay;
    bool _toAsyncStop;
	
	public void Awake(){
        // The result includes this component, so a second controller sees a count of 2.
        Object[] objs = Object.FindObjectsOfType(typeof(AudioController));

        if (objs.Length > 1) {
            Debug.LogWarning("Multiple Audio Controller found. Delete redundancy");
            // A duplicate destroys itself and returns before touching the statics, so the first
            // controller's sources stay in use.
            DestroyImmediate(this.gameObject);
            return;
        } else if (objs.Length == 0) {
            GameObject goAC = new GameObject();
            _AudioController = goAC.AddComponent<AudioController>();
        } else {
            // Only the single surviving controller is kept across scene loads.
            DontDestroyOnLoad(this.gameObject);
        }
        _AudioController = this;
		
		// Both missing sources are added to this same object.
		if(as_BGM == null){
			as_BGM = gameObject.AddComponent<AudioSource>();
		}
		if(as_SFX == null){
			as_SFX = gameObject.AddComponent<AudioSource>();
		}
		
		_Audio_BGM = as_BGM;
		_Audio_SFX = as_SFX;

        // A missing key reads as "1", meaning on. ToggleMusic flips the current flag, so a saved
        // "0" yields off only when isMusicOn starts true.
        if (PlayerPrefs.GetString("IsMusicOn","1") != "1") {
            ToggleMusic();
        }
        if (PlayerPrefs.GetString("IsSoundOn","1")!="1") {
            ToggleSound();
        }
	}
	
	public static AudioController GetAudioController(){
		return _AudioController;
	}
	
	public static AudioSource GetBGMAudioSource(){
		if(_AudioController==null){
			Debug.Log("Error: There is no AudioController. You forgot to add an AudioController instance at the init Scene");
		}
		return _Audio_BGM;
	}
	
	public static AudioSource GetSFXAudioSource(){
		if(_AudioController==null){
			Debug.Log("Error: There is no AudioController. You forgot to add an AudioController instance at the init Scene");
		}
		return _Audio_SFX;
	}

    /// <summary>
    /// While a channel is off, its volume is forced back to 0 every frame, so SetMusicVolume or
    /// SetSoundVolume calls made during mute do not last.
    /// </summary>
    void Update() {
        if (!this.isMusicOn) {
            GetBGMAudioSource().volume = 0.0f;
        }
        if (!this.isSoundOn) {
            GetSFXAudioSource().volume = 0.0f;
        }

        if (_toAsyncPlay) {
            PlayMusic();
            _toAsyncPlay = false;
        }
        if (_toAsyncStop) {
            StopMusic();
            _toAsyncStop = false;
        }
    }

    public static void StopDefaultMusicAsync() {
        AudioController.GetAudioController()._toAsyncStop = true;
    }

    public static void PlayDefaultMusicAsync() {
        AudioController.GetAudioController()._toAsyncPlay = true;
    }

	/// <summary>
	/// index must be within BGMs. If the source already holds that clip, nothing happens, even when
	/// the clip is stopped.
	/// </summary>
	public static void PlayMusic(int index){
		if(GetAudioController().BGMs!=null){
			if(GetBGMAudioSource().clip!=GetAudioController().BGMs[index]){
				GetBGMAudioSource().clip = GetAudioController().BGMs[index];	
				PlayMusic();
			}
		}
        
	}

    public static void PlayMusic(AudioClip ac) {
        PlayMusic(GetBGMAudioSource(), ac);
    }

    /// <summary>
    /// A clip that is already playing on this source is left running rather than restarted.
    /// </summary>
    public static void PlayMusic(AudioSource aus, AudioClip ac) {
        if (aus.isPlaying && aus.clip == ac) {
            //do not re-play
            return;
        }

        aus.clip = ac;
        PlayMusic(aus);
    }

    public static void PlayMusic(AudioSource aus) {
        aus.Play();
    }

	public static void PlayMusic(){
		GetBGMAudioSource().Play();
	}
	
	public static void StopMusic(){
		StopMusic(GetBGMAudioSource());
	}

    public static void StopMusic(AudioSource aus) {
        aus.Stop();
    }
	
	public static void PauseMusic(){
		GetBGMAudioSource().Pause();
	}
	
	/// <summary>
	/// Example: at volume 0.8, muting stores 0.8 and sets 0, and unmuting sets 0.8 again. The new
	/// state is saved as "1" or "0".
	/// </summary>
	public static void ToggleMusic(){
        GetAudioController().isMusicOn = !GetAudioController().isMusicOn;
        if (!GetAudioController().isMusicOn) {
            _AudioController._beforeMuteMusicVolume = GetBGMAudioSource().volume;
            GetBGMAudioSource().volume = 0.0f;
        } else {
            GetBGMAudioSource().volume = _AudioController._beforeMuteMusicVolume;
        }
        PlayerPrefs.SetString("IsMusicOn", GetAudioController().isMusicOn == true ? "1" : "0");

	}

    public static bool IsMusicOn() {
        return _AudioController.isMusicOn;
    }

    public static bool IsSoundOn() {
        return _AudioController.isSoundOn;
    }
	
	public static void ToggleSound(){
		GetAudioController().isSoundOn = !GetAudioController().isSoundOn;
        if(!GetAudioController().isSoundOn){
            _AudioController._beforeMuteSoundVolume = GetSFXAudioSource().volume;
            GetSFXAudioSource().volume = 0.0f; 
		}else{
            GetSFXAudioSource().volume = _AudioController._beforeMuteSoundVolume;
        }
        PlayerPrefs.SetString("IsSoundOn", GetAudioController().isSoundOn == true ? "1" : "0");
        if (OnToggleSound != null) {
            OnToggleSound(GetAudioController().isSoundOn);
        }
	}
	
	public static void SetMusicVolume(float v){
		GetBGMAudioSource().volume = v;
	}
	
	public static void SetSoundVolume(float v){
		GetSFXAudioSource().volume = v;
	}
	
	/// <summary>
	/// Does nothing while sound is off; index must be within SFXs.
	/// </summary>
	public static void PlayOneShot(int index){
		if(GetAudioController().SFXs!=null && GetAudioController().isSoundOn){
			GetSFXAudioSource().PlayOneShot(GetAudioController().SFXs[index]);
		}
	}
	
	/// <summary>
	/// For the sound-id enums (AudioType, GlobalAudioElementType, AudioResourceList, AudioManager), whose values are SFXs indexes.
	/// </summary>
	public static void PlayOneShot(System.Enum sfx){
		// The enum's numeric value becomes the SFXs index.
		PlayOneShot(System.Convert.ToInt32(sfx));
	}
	
	public static void PlayOneShot(AudioClip ac){
        if (GetAudioController().isSoundOn) {
            GetSFXAudioSource().PlayOneShot(ac);
        }
	}
	
	public static void PlayOneShot(AudioClip ac,float volume){
        if (GetAudioController().isSoundOn) {
            GetSFXAudioSource().PlayOneShot(ac, volume);
        }
	}
	
	/// <summary>
	/// The effects source volume acts as a master level; with no separate volume given, the clip
	/// plays at that level.
	/// </summary>
	public static void PlayOneShot(AudioSource audioSource){
        if (GetAudioController().isSoundOn) {
            audioSource.PlayOneShot(audioSource.clip, GetSFXAudioSource().volume);
        }
	}
	
	/// <summary>
	/// The two volumes multiply, so an audioVolume of 0.5 with an effects volume of 0.8 plays at
	/// 0.4.
	/// </summary>
	public static void PlayOneShot(AudioSource audioSource,float audioVolume){
        if (GetAudioController().isSoundOn) {
            audioSource.PlayOneShot(audioSource.clip, audioVolume * GetSFXAudioSource().volume);
        }
	}
	
	public static void PlayOneShot(AudioSource audioSource,AudioClip ac){
        if (GetAudioController().isSoundOn) {
            audioSource.PlayOneShot(ac, GetSFXAudioSource().volume);
        }
	}
	
	public static void PlayOneShot(AudioSource audioSource,AudioClip ac,float audioVolume){
        if (GetAudioController().isSoundOn) {
            audioSource.PlayOneShot(ac, audioVolume * GetSFXAudioSource().volume);
        }
	}

    /// <summary>
    /// Unity's PlayClipAtPoint plays the clip from a temporary object placed at pos, at the scaled
    /// volume.
    /// </summary>
    public static void PlayClipAtPoint(AudioClip ac, Vector3 pos, float audioVolume) {
        if (GetAudioController().isSoundOn) {
            AudioSource.PlayClipAtPoint(ac, pos, audioVolume * GetSFXAudioSource().volume);
        }
    }

    public static void PlayClipAtPoint(AudioClip ac, Vector3 pos) {
        if (GetAudioController().isSoundOn) {
            AudioSource.PlayClipAtPoint(ac, pos, GetSFXAudioSource().volume);
        }
    }
}
