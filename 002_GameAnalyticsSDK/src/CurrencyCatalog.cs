/*
 * Holds shop and currency settings that LoadAllCatalog fills from the decoded JSON dictionary of
 * the catalog response. Callers read them through static fields, per-title properties and bonus
 * lookups. Four keys are required: crystals_in_purchase_per_title, gold_in_purchase_per_title,
 * crystals_exchange_value and crystals_to_gold_exchange_rate. If one is missing or has the wrong
 * shape, a cast throws and the method returns false, while fields written before the failure keep
 * their new values. Optional keys that are left out keep whatever was loaded before. The per-title
 * properties read the player's level from PlayerData on each call, so results follow the current
 * player.
 */
using System;
using System.Collections;
using UnityEngine;
public class CurrencyCatalog
{
	
	public static int crystalsToGoldExchangeRate = 100;
	/// <summary>
	/// Each entry is either an absolute crystal count (above 1) or a fraction of the player's
	/// crystals (1 or less); crystalsExchangeCount turns them into counts.
	/// </summary>
	public static float[] crystalsExchangeValue;
	
	/// <summary>
	/// Stays null until a load whose catalog contains most_popular; IsPurchasePopular expects it to
	/// be set.
	/// </summary>
	public static PurchaseHelper.GamePurchases[] mostPopularPurchases;
	/// <summary>
	/// Indexed by tier in GetGoldBonus and GetCrystalBonus; a tier at or past the end yields a
	/// bonus of 0.
	/// </summary>
	public static int[] goldPurchaseBonus;
	public static int[] crystalsPurchaseBonus;
	
	/// <summary>
	/// These start as empty arrays rather than null, so callers can loop over an ordering even when
	/// product_order, or one of its four lists, never arrives.
	/// </summary>
	public static PurchaseHelper.GamePurchases[] order_battles		= new PurchaseHelper.GamePurchases[0];
	public static PurchaseHelper.GamePurchases[] order_gold			= new PurchaseHelper.GamePurchases[0];
	public static PurchaseHelper.GamePurchases[] order_superpack	= new PurchaseHelper.GamePurchases[0];
	public static PurchaseHelper.GamePurchases[] order_crystals		= new PurchaseHelper.GamePurchases[0];
	
	/// <summary>
	/// The outer index is the player's level, clamped by the property to the last row, and the
	/// inner array holds the values for that level.
	/// </summary>
	private static int[][] crystalsInMainPurchasePerTitle;
	
	private static int[][] goldShopAmmountsPerTitle;

	
	public static int[] CrystalsInMainPurchase
	{
		get
		{
			// A null or empty table gives null, so callers must handle a missing result.
			if (crystalsInMainPurchasePerTitle != null && crystalsInMainPurchasePerTitle.Length > 0)
			{
				// Levels past the last row reuse it: with three rows and level 7, row 2 is
				// returned. The stored array itself is handed out, so changing it changes the
				// table.
				int title = Mathf.Min(PlayerData.preferences.level, crystalsInMainPurchasePerTitle.Length - 1);
				
				return crystalsInMainPurchasePerTitle[title];
			}
			return null;
		}
	}
	public static int[] GoldShopAmmounts
	{
		get
		{
			if (goldShopAmmountsPerTitle != null && goldShopAmmountsPerTitle.Length > 0)
			{
				int title = Mathf.Min(PlayerData.preferences.level, goldShopAmmountsPerTitle.Length - 1);
				
				return goldShopAmmountsPerTitle[title];
			}
			return null;
		}
	}
	
	public static int[] crystalsExchangeCount
	{
		get
		{
			// A new array is built on every read, so the result follows the player's current
			// crystal count.
			int[] takenCrystal = new int[crystalsExchangeValue.Length];
			for (int i = 0; i < crystalsExchangeValue.Length; i++)
			{
				// Values above 1 are truncated counts, so 5.7 gives 5. Values up to and including
				// 1 are fractions of the player's crystals rounded up: 0.25 of 10 crystals gives
				// ceil(2.5) = 3, and exactly 1 takes them all.
				if(crystalsExchangeValue[i]>1f)
				{
					takenCrystal[i] = (int)crystalsExchangeValue[i];
				}
				else {
					takenCrystal[i] = (int)Mathf.Ceil(crystalsExchangeValue[i] * PlayerData.preferences.crystallsCount);
				}
			}
			
			return takenCrystal;
		}
	}
	
	public static bool LoadAllCatalog(object catalogData)
	{
		try
		{
			IDictionary catalogDictionary = (IDictionary)catalogData;

			// Required key: without it this step throws and the whole load fails.
			IList crystallsInPurchaseData = (IList)catalogDictionary["crystals_in_purchase_per_title"];
			crystalsInMainPurchasePerTitle = new int[crystallsInPurchaseData.Count][];
			for(int i = 0; i < crystallsInPurchaseData.Count; ++i)
			{
				IList data = (IList)crystallsInPurchaseData[i];
				crystalsInMainPurchasePerTitle[i] = new int[data.Count];
				for(int j = 0; j < data.Count; ++j)
				{
					// JSON numbers arrive boxed as double, so each is unboxed as double first and
					// then truncated to int; unboxing straight to int would throw.
					crystalsInMainPurchasePerTitle[i][j] = (int)((double)data[j]);
				}
			}
			IList goldShopData = (IList)catalogDictionary["gold_in_purchase_per_title"];
			goldShopAmmountsPerTitle = new int[goldShopData.Count][];
			for(int i = 0; i < goldShopData.Count; ++i)
			{
				IList data = (IList)goldShopData[i];
				goldShopAmmountsPerTitle[i] = new int[data.Count];
				for(int j = 0; j < data.Count; ++j)
				{
					goldShopAmmountsPerTitle[i][j] = (int)((double)data[j]);
				}
			}
			
			IList crystalsExchangeValueData = (IList)catalogDictionary["crystals_exchange_value"];
			crystalsExchangeValue = new float[crystalsExchangeValueData.Count];
			for(int i = 0; i < crystalsExchangeValueData.Count; ++i)
			{
				crystalsExchangeValue[i] = (float)((double)crystalsExchangeValueData[i]);
			}

			// Also required; a fractional rate is truncated toward zero.
			crystalsToGoldExchangeRate = (int)((double)catalogDictionary["crystals_to_gold_exchange_rate"]);

			if (catalogDictionary.Contains("most_popular"))
			{
				IList mostPopularPurchasesData = (IList)catalogDictionary["most_popular"];
				mostPopularPurchases = new PurchaseHelper.GamePurchases[mostPopularPurchasesData.Count];
				for(int i = 0; i < mostPopularPurchases.Length; ++i)
				{
					// Server integers are cast straight to the purchase enum; no check is made
					// that the value names a defined member.
					mostPopularPurchases[i] = (PurchaseHelper.GamePurchases)((int)((double)mostPopularPurchasesData[i]));
				}
			}

			if (catalogDictionary.Contains("gold_bonus"))
			{
				IList goldBonusData = (IList)catalogDictionary["gold_bonus"];
				goldPurchaseBonus = new int[goldBonusData.Count];
				for(int i = 0; i < goldPurchaseBonus.Length; ++i)
				{
					goldPurchaseBonus[i] = (int)((double)goldBonusData[i]);
				}
			}
			
			if (catalogDictionary.Contains("crystals_bonus"))
			{
				IList crystalsBonusData = (IList)catalogDictionary["crystals_bonus"];
				crystalsPurchaseBonus = new int[crystalsBonusData.Count];
				for(int i = 0; i < crystalsPurchaseBonus.Length; ++i)
				{
					crystalsPurchaseBonus[i] = (int)((double)crystalsBonusData[i]);
				}
			}
			
			// Each of the four lists under product_order is optional and replaces only its own
			// ordering array.
			if (catalogDictionary.Contains("product_order"))
			{
				IDictionary orderData = (IDictionary)catalogDictionary["product_order"];
				
				if (orderData.Contains("battles"))
				{
					IList battles		= (IList)orderData["battles"];
					order_battles		= new PurchaseHelper.GamePurchases[battles.Count];
					for(int i = 0; i < battles.Count; ++i)
					{
						order_battles[i]	= (PurchaseHelper.GamePurchases)((int)((double)battles[i]));
					}
				}
				if (orderData.Contains("gold"))
				{
					IList gold		= (IList)orderData["gold"];
					order_gold		= new PurchaseHelper.GamePurchases[gold.Count];
					for(int i = 0; i < gold.Count; ++i)
					{
						order_gold[i]	= (PurchaseHelper.GamePurchases)((int)((double)gold[i]));
					}
				}
				if (orderData.Contains("superpack"))
				{
					IList superpack		= (IList)orderData["superpack"];
					order_superpack		= new PurchaseHelper.GamePurchases[superpack.Count];
					for(int i = 0; i < superpack.Count; ++i)
					{
						order_superpack[i]	= (PurchaseHelper.GamePurchases)((int)((double)superpack[i]));
					}
				}
				if (orderData.Contains("crystals"))
				{
					IList crystals		= (IList)orderData["crystals"];
					order_crystals		= new PurchaseHelper.GamePurchases[crystals.Count];
					for(int i = 0; i < crystals.Count; ++i)
					{
						order_crystals[i]	= (PurchaseHelper.GamePurchases)((int)((double)crystals[i]));
					}
				}
			}
		}
		catch
		{
			// The exception detail is not logged. Catalogs.LoadFromServer treats false as a failed
			// load and stops reading the remaining catalogs.
			Debug.LogError("CurrencyCatalog load error");
			return false;
		}
		return true;
	}

	/// <summary>
	/// Linear scan over the popular list; expects mostPopularPurchases to have been set by a load
	/// that included most_popular.
	/// </summary>
	public static bool IsPurchasePopular(PurchaseHelper.GamePurchases purchase)
	{
		for (int i = 0; i < mostPopularPurchases.Length; i++)
		{
			if (mostPopularPurchases[i] == purchase) return true;
		}

		return false;
	}
	
	public static int GetGoldBonus(int tier)
	{
		// The Length > tier test makes tiers at or above the table size return 0, as a missing
		// table does.
		if (goldPurchaseBonus != null && goldPurchaseBonus.Length > tier)
		{
			return goldPurchaseBonus[tier];
		}
		return 0;
	}
	
	public static int GetCrystalBonus(int tier)
	{
		if (crystalsPurchaseBonus != null && crystalsPurchaseBonus.Length > tier)
		{
			return crystalsPurchaseBonus[tier];
		}
		return 0;
	}
}
