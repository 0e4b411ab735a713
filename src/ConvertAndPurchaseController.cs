/*
 * Static helpers that spend premium coins on conversion packs and open store or offer screens.
 * Fixed pack buttons map to an index into ConvertPack, and ConvertPPToCoins checks the player's
 * premium balance against that entry, converts through CurrencyController and reports the coins
 * earned. The custom pack instead multiplies the first entry by a count. Each successful
 * conversion ends with GameController.UpdateGameView so displayed balances refresh, while a
 * shortfall opens a dialog instead of converting.
 */
using UnityEngine;

public class ConvertAndPurchaseController : MonoBehaviour
{
    public static int[] ConvertPack = { 50, 100, 200, 500, 1000, 5000 };
    public static int[] ConvertPackKindle = { 5000, 10000, 22000, 60000, 130000, 700000 };

    public static void ConvertPCoinsToCoins(ConvertGameCoinsBtnType cgcbt, bool isConvertToPP)
    {
        ConvertPCoinsToCoins(cgcbt, 0, isConvertToPP);
    }
	
	public static void ConvertPCoinsToCoins(ConvertGameCoinsBtnType cgcbt, int amount, bool isConvertToPP)
	{
		switch(cgcbt)
		{
			case ConvertGameCoinsBtnType.Pack0:
				ConvertPPToCoins(0);
                break;
			case ConvertGameCoinsBtnType.Pack1:
				ConvertPPToCoins(1);
                break;
			case ConvertGameCoinsBtnType.Pack2:
				ConvertPPToCoins(2);
                break;
			case ConvertGameCoinsBtnType.Pack3:
				ConvertPPToCoins(3);
                break;
			case ConvertGameCoinsBtnType.Pack4:
				ConvertPPToCoins(4);
                break;
			case ConvertGameCoinsBtnType.Pack5:
				ConvertPPToCoins(5);
				break;
			case ConvertGameCoinsBtnType.CustomPack:
				// Custom packs cost amount times the first pack price; for amount 3 that is 3 * 50
				// = 150 premium coins, passed on together with the count 3 and the key "50".
				if(GameData.CurrentPlayerData.premiumCoins >= amount * ConvertPack[0])
				{
                    FlurryController.LogEvent("Convert Coins","All", "Custom Pack");

					CurrencyController.CustomConvertCoins(ConvertPack[0] * amount, amount, ConvertPack[0].ToString());
					
					GameController.UpdateGameView();
				}
				else
					GameController.ShowManagePanel(GameDialogPanelType.NotEnoughPremiumCoinsDialog);
				break;
		}
	}
    public static void ConvertPPToCoins(int pack)
    {
        // pack must be 0 to 5 to index ConvertPack; for pack 2 the player needs at least 200
        // premium coins.
        if (GameData.CurrentPlayerData.premiumCoins < ConvertPack[pack])
        {
            if (CurrentPlatformSetting.currentPlatform == Platform.Kindle)
            {
                GameController.ShowManagePanel(GameDialogPanelType.MsgDialog2, Language.Get("STORE_NOT_ENOUGH_COINS"));
            }
            else
            {
                GameController.ShowManagePanel(GameDialogPanelType.PurchaseDialog);
            }
        }
        else
        {
            CurrencyController.ConvertCoins(ConvertPack[pack]);

            FlurryController.LogEvent("Convert Coins", "All", ConvertPack[pack].ToString());

            // The earned figure is looked up in CurrencyRatioOfPremium by the pack price as a
            // string, e.g. "200", so that table needs an entry for each ConvertPack value.
            ShowRecieveBox(Language.Get("STORE_EARNED_SOME_MONEY") + ":\n " +
                  CurrencyController.CurrencyRatioOfPremium[ConvertPack[pack].ToString()].basicCoinsConvertedTo + " " + Language.Get("COINS"));

            GameController.UpdateGameView();
        }
    }
	
	public static void PurchasePremiumCoins(PurchaseBtnType pbt)
	{
		OptimizationUtils.UnloadResourceAssets(260);
		
        // Button types other than the three handled here only trigger the view refresh below.
        switch (pbt)
        {
        case PurchaseBtnType.Tapjoy:
            AudioController.PlayOneShot(0);
            MunerisController.LoadRewardVideo();
            break;
        case PurchaseBtnType.Offer1:
        case PurchaseBtnType.Offer2:
            AudioController.PlayOneShot(0);
            MunerisController.ShowOfferwallEvent();
            break;
        }
        GameController.UpdateGameView();
	}

	public static void ToPurchasePage()
	{
		GameController.ShowManagePanel(GameDialogPanelType.PurchaseDialog);
	}

	public static void ToConvertPage()
	{
		GameController.ShowManagePanel(GameDialogPanelType.ConventCoinsDialog);
	}
	
	private static void ShowRecieveBox(string msg)
	{
		GameController.ShowManagePanel(GameDialogPanelType.MsgDialog, msg);
	}
}
