/*
 * Declares pricing and platform enums; the controller class has no members.
 */
using UnityEngine;

public enum AppPricing
{
	FreeApp,
	PayApp
}

public enum Platform
{
	IPhone,
	IPad,
	Android,
	Universal,
	Kindle,
	Vendor
}

public class W3iController
{
}
