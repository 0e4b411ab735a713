/*
 * On touch, forwards this button's pack type to ConvertAndPurchaseController; only the custom pack
 * first disables its owning panel and passes buyAmount, while fixed packs use the overload that
 * passes zero.
 */
using UnityEngine;

public class ConvertGameCoinsBtn : GUI3D_Button 
{
	public GameDialogPanel belongedPanel;
	public ConvertGameCoinsBtnType convertGameCoinsBtnType;
    public bool isConvertToPP;
    public int buyAmount;
	
	void FingerBegin(FingerTouch fingerTouch)
	{
		ClickButton ();
	}
	
	void ClickButton()
	{
		if(convertGameCoinsBtnType != ConvertGameCoinsBtnType.CustomPack)
		{
            ConvertAndPurchaseController.ConvertPCoinsToCoins(convertGameCoinsBtnType, isConvertToPP);
        }
		else
		{
            belongedPanel.enable(false);//customer box need not be enable while choose buy 
            ConvertAndPurchaseController.ConvertPCoinsToCoins(convertGameCoinsBtnType, buyAmount, isConvertToPP);
        }
	}
}
