/*
 * Serializable record holding only a product name.
 */
using System;

[Serializable]
public class PriceData
{
	public string productName;
}
