using Soomla.Store;
using UnityEngine;

/// <summary>
/// The full-version store: hands CyclosAssets to the store, posts CEIAPData (full version = a
/// full_version balance above 0) and buys the full version on the overview and mode view buy
/// buttons. The data is posted again on entering every state, so GUI scenes loaded after Common
/// get it too, and after every completed purchase.
/// </summary>
public class ControllerStore : ControllerBase
{
	private CEIAPData data = new CEIAPData();

	protected override void Start()
	{
		base.Start();

		SoomlaStore.Initialize(new CyclosAssets());
		StoreEvents.OnItemPurchased += onItemPurchased;

		postIAPData();
	}

	protected override void OnDestroy()
	{
		StoreEvents.OnItemPurchased -= onItemPurchased;

		base.OnDestroy();
	}

	private void onItemPurchased(VirtualGood good, string payload)
	{
		if (good.ItemId == CyclosAssets.FULL_VERSION_PRODUCT_ID)
		{
			postIAPData();
		}
	}

	private void postIAPData()
	{
		data.fullVersionUnlocked = StoreInventory.GetItemBalance(CyclosAssets.FULL_VERSION_PRODUCT_ID) > 0;

		postEvent(data);
	}

	protected override void onEnterGameState(GameState s)
	{
		base.onEnterGameState(s);

		postIAPData();
	}

	protected override void onOverviewFullVersionClicked()
	{
		base.onOverviewFullVersionClicked();

		buyFullVersion();
	}

	protected override void onModeviewBuyButtonClicked()
	{
		base.onModeviewBuyButtonClicked();

		buyFullVersion();
	}

	private void buyFullVersion()
	{
		if (!data.fullVersionUnlocked)
		{
			StoreInventory.BuyItem(CyclosAssets.FULL_VERSION_PRODUCT_ID);
		}
	}
}
