using System;

/// <summary>
/// One place an event may appear: appearPlace is the name of an appear point in the scene.
/// </summary>
[Serializable]
public class InteractiveEventAppearPlaceInfo
{
	public string appearPlace;
	public bool randomRotate;
	public int minRotateAngle;
	public int maxRotateAngle;
	public int eachRotateAngle;
	public int unlockLevel;
}
