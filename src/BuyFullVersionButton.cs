/*
 * Shows the button only while the full version is still locked.
 */
using UnityEngine;

public class BuyFullVersionButton : GameButton
{
	protected override void onIAPDataChanged ()
	{
		base.onIAPDataChanged ();
		
		gameObject.SetActive(!IAPData.fullVersionUnlocked);
	}	
}
