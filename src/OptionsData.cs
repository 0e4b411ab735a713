/*
 * Serializable player options: sound, music, resolution, notification switches and saved camera
 * angles.
 */
using System;

[Serializable]
public class OptionsData
{
	public bool canSFX;
	public bool canBGM;
	public bool isHighRes;
	public bool foodNotification;
	public bool staffNotification;
	public float camAngleX;
	public float camAngleY;
}
