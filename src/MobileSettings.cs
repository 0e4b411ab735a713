/*
 * Sets the sleep timeout except on Kindle. While the static allowOrientation flag is true, it
 * makes the screen follow the device between the two landscape orientations; any other device
 * orientation leaves it unchanged.
 */
using UnityEngine;

public class MobileSettings : MonoBehaviour
{
	public static bool allowOrientation = true;
		
	void Awake()
	{
		if (CurrentPlatformSetting.currentPlatform != Platform.Kindle)
		{
			Screen.sleepTimeout = 0;
		}
	}
		   
	void Update()
	{
		if (allowOrientation)
		{
			if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft)
			{
				Screen.orientation = ScreenOrientation.LandscapeLeft;
			}
			else if (Input.deviceOrientation == DeviceOrientation.LandscapeRight)
			{
				Screen.orientation = ScreenOrientation.LandscapeRight;
			}
		}
	}	
}
