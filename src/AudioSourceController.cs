/*
 * Ties an AudioSource's volume to the AudioController effects volume. The volume is set at Start
 * and again on each OnToggleSound event, and the handler is removed when the object is destroyed.
 * It also offers pass-through setters for pitch, loop and clip.
 */
using UnityEngine;
public class AudioSourceController : MonoBehaviour {
	public AudioSource audioSource;
	private float _previousVolume;
	
	/// <summary>
	/// A value above 0 overrides the effects volume at Start; 0 or less uses the effects volume.
	/// </summary>
	public float _forceNewVolume;
	
	private float _currentVolume;

	
	// Use this for initialization

	void Start () {
		// Start works on this object's own AudioSource component, while the other methods use the
		// audioSource field.
		GetComponent<AudioSource>().volume = 0f;
		AudioController.OnToggleSound += onToggleSound;
		getAudioVol ();
		GetComponent<AudioSource>().volume = _currentVolume;
	}


    void OnDestroy() {
        AudioController.OnToggleSound -= onToggleSound;
    }

	void getAudioVol(){
		if (_forceNewVolume > 0) {
			_currentVolume = _forceNewVolume;
		}else{
			_currentVolume = AudioController.GetSFXAudioSource().volume;
		}
	}

    void onToggleSound(bool on) {
        setVolume(audioSource.volume);
    }

    public void setPitch(float currentPitch) {
        audioSource.pitch = currentPitch;
    }

    /// <summary>
    /// Copies the effects source volume, which is 0 while sound is off and the restored level when
    /// it is on.
    /// </summary>
    public void setVolume(float currentVolume) {
        audioSource.volume = AudioController.GetSFXAudioSource().volume;

    }

    public void setLoop(bool isLoop) {
        audioSource.loop = isLoop;
    }

    public void setClip(AudioClip audioclip) {
        if (audioSource.clip != audioclip) {
            audioSource.clip = audioclip;
        }
    }

}
