/*
 * Passes the assigned clip and audio source to AudioController.PlayMusic once, when the component
 * starts.
 */
using UnityEngine;

public class EnviromentBuildingSFXController : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioClip audioClip;
	// Use this for initialization
	public void Start()
    {
        AudioController.PlayMusic(audioSource, audioClip);
	}
}
