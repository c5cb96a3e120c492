// Stand-in for the Soomla store plug-in's runtime: it answers unpaid. A purchase is started but
// never completes and every balance stays 0.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
	public static class SoomlaStore
	{
		internal static Dictionary<string, VirtualGood> goods = new Dictionary<string, VirtualGood>();

		public static void Initialize(IStoreAssets storeAssets)
		{
			goods.Clear();
			StoreInventory.balances.Clear();
			foreach (VirtualGood good in storeAssets.GetGoods())
				goods[good.ItemId] = good;
		}
	}

	public static class StoreInventory
	{
		internal static Dictionary<string, int> balances = new Dictionary<string, int>();

		public static void BuyItem(string itemId)
		{
			if (!SoomlaStore.goods.ContainsKey(itemId))
			{
				Debug.LogError("Soomla: unknown item " + itemId);
				return;
			}
			Debug.Log("Soomla: purchase of " + itemId + " started; there is no billing here, it does not complete");
		}

		public static int GetItemBalance(string itemId)
		{
			int balance;
			balances.TryGetValue(itemId, out balance);
			return balance;
		}
	}

	public static class StoreEvents
	{
		public static Action<VirtualGood, string> OnItemPurchased = delegate { };
	}

	// For tests only (nothing in the game or the host calls it): completes a purchase of a known
	// item as if it had been paid; its balance becomes 1 and StoreEvents.OnItemPurchased is raised.
	public static class SoomlaTestSupport
	{
		public static void CompletePurchase(string itemId)
		{
			VirtualGood good = SoomlaStore.goods[itemId];
			StoreInventory.balances[itemId] = 1;
			StoreEvents.OnItemPurchased(good, string.Empty);
		}
	}
}
