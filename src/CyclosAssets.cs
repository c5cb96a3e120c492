using Soomla.Store;

using System.Collections.Generic;

/// <summary>
/// see parent
/// </summary>
public class CyclosAssets : IStoreAssets {
	/// <summary>
	/// Must match the product id configured in the store for PurchaseWithMarket to resolve.
	/// </summary>
	public const string FULL_VERSION_PRODUCT_ID = "full_version";

	// Lifetime Purchase
	public static VirtualGood FULL_VERSION_LIFETIME_GOOD = new LifetimeVG(
		"Full Version",															// name
		"Unlock Full Version of Cyclos and all future updates!",	// description
		FULL_VERSION_PRODUCT_ID,															// item id
		new PurchaseWithMarket(FULL_VERSION_PRODUCT_ID, 2.00));						// the way this virtual good is purchased

	public static VirtualCategory GENERAL_CATEGORY = new VirtualCategory(
			"General", new List<string>(new string[] {})
	);

    /// <summary>
    /// see parent
    /// </summary>
    public int GetVersion() {
        // The store uses this to tell whether asset definitions changed; raise it when goods
        // change.
        return 0;
    }

	/// <summary>
	/// see parent
	/// </summary>
	public VirtualCurrency[] GetCurrencies() {
		return new VirtualCurrency[]{};
	}

	/// <summary>
	/// see parent
	/// </summary>
	public VirtualGood[] GetGoods() {
		return new VirtualGood[]{FULL_VERSION_LIFETIME_GOOD};
	}

	/// <summary>
	/// see parent
	/// </summary>
	public VirtualCurrencyPack[] GetCurrencyPacks() {
		return new VirtualCurrencyPack[] {
		};
	}

    /// <summary>
    /// see parent
    /// </summary>
    public VirtualCategory[] GetCategories() {
        return new VirtualCategory[] {GENERAL_CATEGORY};
    }

}
