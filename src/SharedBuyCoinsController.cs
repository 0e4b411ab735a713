/*
 * Routes the shared buy-coins buttons: each plays the click sound and opens either the
 * coin-conversion page or the premium-coin purchase page. Any other type does nothing.
 */
using UnityEngine;

public class SharedBuyCoinsController : MonoBehaviour {
	public GameDialogPanel belongedPanel;

	public void clickedBtn(SharedBuyCoinsBtnType sbcb){
		switch (sbcb) {
		case SharedBuyCoinsBtnType.ConvertCoins:
			AudioController.PlayOneShot(AudioType.Button);
			ConvertAndPurchaseController.ToConvertPage();
			break;
		case SharedBuyCoinsBtnType.BuyPremiumCoins:
			AudioController.PlayOneShot(AudioType.Button);
			ConvertAndPurchaseController.ToPurchasePage();
			break;
		}
	}
}
