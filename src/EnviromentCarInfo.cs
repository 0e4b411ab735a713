/*
 * Settings for one car prefab: its speed, the level that unlocks it, and an optional sound.
 */
using UnityEngine;

public class EnviromentCarInfo : MonoBehaviour
{
    public float maxSpeed;
    public int unlockLv;
    public AudioClip carAudioClip;
    public AudioSource carAudioSource;
}
