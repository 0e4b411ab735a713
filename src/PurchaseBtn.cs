/*
 * A purchase button that decides whether it is visible when it wakes and, when pressed, hands its
 * type to the premium-coin purchase flow. Both offer types are shown only when an offer-wall event
 * exists, the reward-video type only when a video is available, and every other type is hidden.
 */
using UnityEngine;

public class PurchaseBtn :  GUI3D_Button{
	public PurchaseBtnType purchaseBtnType;

	//Setup the visibility of these buttons
	void Awake()
	{
		init ();
	}

	/// <summary>
	/// This method is public, so visibility can be checked again after Awake by calling it.
	/// </summary>
	public void init(){
		if(purchaseBtnType == PurchaseBtnType.Offer1 || purchaseBtnType == PurchaseBtnType.Offer2)
		{
			bool hasOffer1 = MunerisController.HasOfferwallEvent();
			gameObject.SetActive(hasOffer1);
		}
		else if (purchaseBtnType == PurchaseBtnType.Tapjoy && MunerisController.HasRewardVideo())
		{
			gameObject.SetActive(true);
		}else
		{
			gameObject.SetActive(false);
		}
	}

	void FingerBegin(FingerTouch fingerTouch){
		ClickButton ();
	}
	
	void ClickButton(){
		ConvertAndPurchaseController.PurchasePremiumCoins(purchaseBtnType);
	}
}
