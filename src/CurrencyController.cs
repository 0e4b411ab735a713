/*
 * Holds the player's coin balances and the exchange tables between basic and premium coins as
 * static state. The static constructor loads two rate lists from XML resources and seeds the
 * balances before any member is used. After that, InitAmount sets the real balances. Each
 * conversion finds a pack by its amount used as a string key, adds the currency gained, subtracts
 * the cost and then raises OnFinishConvertCurrency.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CurrencyExchangeRate
{
	public int premiumCoins;
	public int basicCoinsConvertedTo;
}

public static class CurrencyController
{
	/// <summary>
	/// AddCoins and SpendCoins index this map directly, so they depend on PopulateData having
	/// created the keys.
	/// </summary>
	public static Dictionary<CurrencyType, int> PlayerOwnedCurrency = new Dictionary<CurrencyType, int> ();
	/// <summary>
	/// Keyed by the entry's premiumCoins written as a string; filled from the second XML file.
	/// </summary>
	public static Dictionary<string, CurrencyExchangeRate> CurrencyRatioOfPremium = new Dictionary<string, CurrencyExchangeRate>();
	/// <summary>
	/// Keyed by the entry's basicCoinsConvertedTo written as a string; filled from the first XML
	/// file.
	/// </summary>
	public static Dictionary<string, CurrencyExchangeRate> CurrencyRatioOfCoins = new Dictionary<string, CurrencyExchangeRate>();
	public static int atLeastConvert = 5000; 
	public static int atLeastConvertPP = 50;// pp : party point
	public static int changeRatio = 100;
	static CurrencyController()
	{
		InitXML();
		PopulateData();
    }
	
	public static void PopulateData()
	{
		// Seeds the first two CurrencyType values with 0 and leaves any balance that is already
		// present untouched.
		for(int i = 0; i < 2; ++i)
		{
			if(!PlayerOwnedCurrency.ContainsKey((CurrencyType)i))
			{
				PlayerOwnedCurrency.Add((CurrencyType)i, 0);
			}
		}
	}
	
	public static void InitXML()
	{
		List<CurrencyExchangeRate> crList = null;

		int crLength = 0;
		
		crList = new List<CurrencyExchangeRate> (GameSerializer.DeserializeObject2<CurrencyExchangeRate[]> (((TextAsset)Resources.Load ("XML/CurrencyExchangeRatesKindle")).text));
		crLength = crList.Count;
		for(int i = 0; i < crLength; ++i)
		{
			// When two entries share the same amount, the first one read stays and later ones are
			// skipped.
			string rateKey = crList[i].basicCoinsConvertedTo.ToString();
			if(!CurrencyRatioOfCoins.ContainsKey(rateKey))
			{
				CurrencyRatioOfCoins.Add(rateKey, crList[i]);
			}
		}

		crList = new List<CurrencyExchangeRate> (GameSerializer.DeserializeObject2<CurrencyExchangeRate[]> (((TextAsset)Resources.Load ("XML/CurrencyExchangeRates")).text));
		crLength = crList.Count;
		for(int i = 0; i < crLength; ++i)
		{
			string rateKey = crList[i].premiumCoins.ToString();
			if(!CurrencyRatioOfPremium.ContainsKey(rateKey))
			{
				CurrencyRatioOfPremium.Add(rateKey, crList[i]);
			}
		}
		
	}
	
	public static void InitAmount(int ownCoins, int ownPremiumCoins)
	{
		PlayerOwnedCurrency[CurrencyType.BasicCoin] = ownCoins;
		PlayerOwnedCurrency[CurrencyType.PremiumCoin] = ownPremiumCoins;
	}
	
	public static void AddCoins(CurrencyType ct, int amount)
	{
		PlayerOwnedCurrency[ct] += amount;
	}
	
	public static void SpendCoins(CurrencyType ct, int amount)
	{
		PlayerOwnedCurrency[ct] -= amount;
	}

	public static event Action OnFinishConvertCurrency;

	/// <summary>
	/// The amount must match a premium-table key exactly: an amount of 10 looks up "10", and an
	/// unknown amount throws KeyNotFoundException. The entry's basic coins are added and exactly
	/// the given amount of premium coins is spent.
	/// </summary>
	public static void ConvertCoins(int amount)	//Definitely it has been tested before this is executed 
	{
		string amountInString = amount.ToString();

		AddCoins(CurrencyType.BasicCoin, CurrencyRatioOfPremium[amountInString].basicCoinsConvertedTo);
		SpendCoins(CurrencyType.PremiumCoin, amount);

		if(OnFinishConvertCurrency != null)
		{
			OnFinishConvertCurrency();
		}

	}

	/// <summary>
	/// The reverse of ConvertCoins: the key is a basic-coin amount, the entry's
	/// basicCoinsConvertedTo is spent, and its premiumCoins are granted.
	/// </summary>
	public static void ConvertPetPoints(int amount)	//Definitely it has been tested before this is executed 
	{
		string amountInString = amount.ToString();
		
		AddCoins(CurrencyType.PremiumCoin, CurrencyRatioOfCoins[amountInString].premiumCoins);
		SpendCoins(CurrencyType.BasicCoin, CurrencyRatioOfCoins[amountInString].basicCoinsConvertedTo);
		
		if(OnFinishConvertCurrency != null)
		{
			OnFinishConvertCurrency();
		}
		
	}

	/// <summary>
	/// The payout scales with convertTimes but the cost is usedAmount as passed in. For example, a
	/// pack worth 500 basic coins with convertTimes 3 adds 1500.
	/// </summary>
	public static void CustomConvertCoins(int usedAmount, int convertTimes, string convertPackName)
	{
		AddCoins(CurrencyType.BasicCoin, CurrencyRatioOfPremium[convertPackName].basicCoinsConvertedTo * convertTimes);
		SpendCoins(CurrencyType.PremiumCoin, usedAmount);
		
		if(OnFinishConvertCurrency != null)
		{
			OnFinishConvertCurrency();
		}
		
	}

	/// <summary>
	/// Same as CustomConvertCoins in the other direction: premium coins gained are the pack's
	/// premiumCoins times convertTimes, and usedAmount basic coins are spent.
	/// </summary>
	public static void CustomConvertPetPoints(int usedAmount, int convertTimes, string convertPackName)
	{
		AddCoins(CurrencyType.PremiumCoin, CurrencyRatioOfCoins[convertPackName].premiumCoins * convertTimes);
		SpendCoins(CurrencyType.BasicCoin, usedAmount);
		
		if(OnFinishConvertCurrency != null)
		{
			OnFinishConvertCurrency();
		}
		
	}
}
