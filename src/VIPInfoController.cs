/*
 * Fills the guest detail panel from one VIPData: it opens the panel, sets the wrapped description,
 * thumbnail and name, then runs five checks that each show or hide one bonus bar. The checks share
 * currentPlacePos, so the bars that are shown stack in call order with no gaps, and a hidden bar
 * uses no slot. closeVIPInfo only hides the panel again.
 */
using UnityEngine;

public class VIPInfoController : MonoBehaviour
{
    public TextMesh descirptionText;
    public Renderer vipIcon;
    public TextMesh vipName;
    public GameObject expBar, tipsBar, customerFreqBar, refillFoodBar, eatingSpeedBar;
    /// <summary>
    /// Index of the next free genInfoPos slot. It is shared by all five checks and only valid
    /// during one initVIPInfo call.
    /// </summary>
    private int currentPlacePos;
    public GameObject[] genInfoPos;
    public Material increaseMat, decreaseMat;

    /// <summary>
    /// Each bonus that applies takes the next free genInfoPos slot in a fixed order, so genInfoPos
    /// needs at least 5 entries.
    /// </summary>
    public void initVIPInfo(VIPData vd)
    {
        // Reset before the checks. Without it, a reopened panel would continue from the previous
        // guest's count and run past the end of genInfoPos.
        currentPlacePos = 0;
        GameController.ShowManagePanel(GameDialogPanelType.VIPInfoDialog);

        descirptionText.text = LocalizedTextUtils.WordWrap(vd.localizedDesc, 30);
        vipIcon.material.mainTexture = (Texture)Resources.Load(vd.thumbnailPath);
        vipName.text = vd.localizedName;

        // The order of these five calls sets the order of the bars on screen. Moving a call moves
        // its bar to a different slot.
        checkTips(vd);
        checkExp(vd);
        checkCustomerGenFreq(vd);

        checkCustomerUseProductTime(vd);
        checkQuantity(vd);
    }

    void checkTips(VIPData vd)
    {
        // Only a positive tip shows. Zero or a negative tip hides the bar and uses no slot.
        if (vd.productBuyTips > 0)
        {
            tipsBar.SetActive(true);
            VIPInfoDisplay temp = tipsBar.GetComponent<VIPInfoDisplay>();
            temp.theDisplayValueText.text = "+" + vd.productBuyTips;
            // The bar is moved in world space onto the slot, and then the index moves on for the
            // next bar that is shown.
            tipsBar.transform.position = genInfoPos[currentPlacePos].transform.position;
            currentPlacePos++;
        }
        else
        {
            tipsBar.SetActive(false);
        }
    }

    void checkExp(VIPData vd)
    {
        if (vd.expReward > 0)
        {
            expBar.SetActive(true);
            VIPInfoDisplay temp = expBar.GetComponent<VIPInfoDisplay>();
            // Experience shows as the bare number with no sign. For example, 40 reads "40".
            temp.theDisplayValueText.text = vd.expReward.ToString();
            expBar.transform.position = genInfoPos[currentPlacePos].transform.position;
            currentPlacePos++;
        }
        else
        {
            expBar.SetActive(false);
        }
    }

    void checkCustomerGenFreq(VIPData vd)
    {
        // A multiplier of 1.25 is shown as "+25%".
        if (vd.customerGenerationFreqMultiplier > 1)
        {
            customerFreqBar.SetActive(true);
            VIPInfoDisplay temp = customerFreqBar.GetComponent<VIPInfoDisplay>();
            // Rounding before the cast guards against float error. For 1.29 the product may come
            // out just under 29, and a plain cast would cut that to 28.
            int customerFreqValue = (int)Mathf.Round((vd.customerGenerationFreqMultiplier - 1f) * 100f);
            temp.theDisplayValueText.text = "+" + customerFreqValue.ToString() + "%";
            customerFreqBar.transform.position = genInfoPos[currentPlacePos].transform.position;
            currentPlacePos++;
        }
        else if (vd.customerGenerationFreqMultiplier < 1)
        {
            customerFreqBar.SetActive(true);

            // A multiplier of 0.75 is shown as "-25%", a negative one as "-100%".
            VIPInfoDisplay temp = customerFreqBar.GetComponent<VIPInfoDisplay>();
            temp.theDisplayValueText.text = "-" + ((int)Mathf.Round(Mathf.Min(1f - vd.customerGenerationFreqMultiplier, 1f) * 100f)).ToString() + "%";
            customerFreqBar.transform.position = genInfoPos[currentPlacePos].transform.position;
            currentPlacePos++;
        }
        else
        {
            customerFreqBar.SetActive(false);
        }
    }

    void checkCustomerUseProductTime(VIPData vd)
    {
        // A lower use time reads as faster. For example, 0.8 is shown as "+20%" and 1.5 as "-50%".
        if (vd.customerUseProductTimeMutliplier < 1)
        {
            eatingSpeedBar.SetActive(true);
            VIPInfoDisplay temp = eatingSpeedBar.GetComponent<VIPInfoDisplay>();
            int customerSpeedValue = (int)Mathf.Round((1 - vd.customerUseProductTimeMutliplier) * 100f);
            temp.theDisplayValueText.text = "+" + customerSpeedValue.ToString() + "%";
            eatingSpeedBar.transform.position = genInfoPos[currentPlacePos].transform.position;
            currentPlacePos++;
        }
        else if (vd.customerUseProductTimeMutliplier > 1)
        {
            eatingSpeedBar.SetActive(true);
            VIPInfoDisplay temp = eatingSpeedBar.GetComponent<VIPInfoDisplay>();
            int customerSpeedValue = (int)Mathf.Round((vd.customerUseProductTimeMutliplier - 1) * 100f);
            temp.theDisplayValueText.text = "-" + customerSpeedValue.ToString() + "%";
            eatingSpeedBar.transform.position = genInfoPos[currentPlacePos].transform.position;
            currentPlacePos++;
        }
        else if (vd.customerUseProductTimeMutliplier == 1)
        {
            // Only a value of exactly 1 hides the bar. Every other value falls into one of the two
            // branches above.
            eatingSpeedBar.SetActive(false);
        }
    }

    void checkQuantity(VIPData vd)
    {
        // Only increases are shown. A multiplier of 1 or less hides the bar.
        if (vd.productPoolQuantityMultiplier > 1)
        {
            refillFoodBar.SetActive(true);
            VIPInfoDisplay temp = refillFoodBar.GetComponent<VIPInfoDisplay>();
            // A multiplier of 1.5 is shown as "+50%".
            int refilFoodValue = (int)Mathf.Round((vd.productPoolQuantityMultiplier - 1) * 100f);
            temp.theDisplayValueText.text = "+" + refilFoodValue + "%";
            refillFoodBar.transform.position = genInfoPos[currentPlacePos].transform.position;
            currentPlacePos++;
        }
        else
        {
            refillFoodBar.SetActive(false);
        }
    }

    /// <summary>
    /// The bars and the slot index keep their state after closing until the next initVIPInfo sets
    /// them again.
    /// </summary>
    public void closeVIPInfo()
    {
        GameController.CloseManagePanel(GameDialogPanelType.VIPInfoDialog);
    }
}
