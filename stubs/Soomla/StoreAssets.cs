// Stand-in for the Soomla store plug-in's asset definitions (billing is not rebuilt).
using System.Collections.Generic;

namespace Soomla.Store
{
	public interface IStoreAssets
	{
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
	}

	public abstract class PurchaseType
	{
	}

	public class PurchaseWithMarket : PurchaseType
	{
		public PurchaseWithMarket(string productId, double price) { }
	}

	public abstract class VirtualGood
	{
		public string ItemId;

		/// <summary>
		/// Only the item id is kept; Soomla's goods also keep name, description and purchase type.
		/// </summary>
		protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
		{
			ItemId = itemId;
		}
	}

	public class LifetimeVG : VirtualGood
	{
		public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType)
		{
		}
	}

	public class VirtualCategory
	{
		public VirtualCategory(string name, List<string> goodItemIds) { }
	}

	public class VirtualCurrency
	{
	}

	public class VirtualCurrencyPack
	{
	}
}
