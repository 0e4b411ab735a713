/*
 * Holds the data for a sales tutorial dialog, plus the scene references that display it. The
 * localized strings are looked up from the tutor ID on each read, not stored.
 */
using UnityEngine;

public class SalesTutorData
{
    public string tutorID;
    public string tutorTitle;
    public string tutorDesc;
    public string buttonDesc;

    public string categoryIndex;
    public string itemIndex;

    public string displayIconPath;

    public string localizedTitle
    {
        get
        {
            // Reads tutorID plus a suffix from the FeatureTrial table, so ID X reads key X_TITLE;
            // the description and button text use _DESC and _BTN_TEXT the same way.
            return Language.Get(this.tutorID + "_TITLE", "FeatureTrial");
        }
    }
    public string localizedDesc
    {
        get
        {
            return Language.Get(this.tutorID + "_DESC", "FeatureTrial");
        }
    }
    public string localizedBtnText
    {
        get
        {
            return Language.Get(this.tutorID + "_BTN_TEXT", "FeatureTrial");
        }
    }
}

public class SalesTutorDialogInfo : MonoBehaviour {

    public TextMesh titleText;
    public TextMesh descText;
    public TextMesh btnText;

    public SalesTutorData currentSalesTutorData;

    public Renderer displayIconRen;

    public GameObject button;
}
