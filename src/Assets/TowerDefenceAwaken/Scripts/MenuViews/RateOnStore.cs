/*
 * A menu page whose rate button, wired on Awake, opens the store listing for the store set in
 * ApplicationController. SetUp reads the store once, not on each click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class RateOnStore : SimpleMenuPage <RateOnStore> {
	
	public RateUs btnRateUs;

	public override void Awake () {
		base.Awake ();
		btnRateUs.SetUp ();
	}
}

[System.Serializable]
public class RateUs 
{
	public Button btnRateUs;
	private StoreID storeID;

	public void SetUp () 
	{
		storeID = ApplicationController.instance.storeID;
		btnRateUs.onClick.AddListener (() => {Btn_RateUs();});
	}

	void Btn_RateUs () 
	{
		// Any other store value makes the click do nothing.
		if (storeID == StoreID.PlayStore) 
		{
			Application.OpenURL ("market://details?id=PLAY_STORE_APP_ID");
		}
		else if (storeID == StoreID.AppStore) 
		{
			Application.OpenURL ("itms-apps://itunes.apple.com/app/idAPP_STORE_APP_ID");
		}
		else if (storeID == StoreID.Amazon) 
		{
			Application.OpenURL ("https://www.amazon.com/dp/AMAZON_PRODUCT_ID");
		}
	}
}
