/*
 * Runs the paged VIP selection dialog and its info view. A single instance loads the VIP list and
 * VIP data from XML once, splits the list into pages of vipSelectionBtn.Length entries, and keeps
 * currentPage. updateVIPBtn fills each button for the current page, rebuilds the page-dot bar and
 * shows or hides the arrow buttons. Buttons call clickedSelectionBtn to switch to the info view,
 * and Escape or the close buttons go back one step: from info to selection, then to the main menu.
 */
using UnityEngine;
using System.Collections.Generic;

public class VIPDialogController : MonoBehaviour
{
    public VIPInfoController vipInfoController;
    public GameObject vipSelectionDialog;
    public GameObject vipInfoDialog;

    /// <summary>
    /// Order of entries in the selection pages; vipID values must be keys of VIPDatas.
    /// </summary>
    public static List<VIPDialogList> VIPDialogList = new List<VIPDialogList>();
    /// <summary>
    /// VIP data keyed by assetPath.
    /// </summary>
    public static Dictionary<string, VIPData> VIPDatas = new Dictionary<string, VIPData>();
    public static SerializableDictionary<string, bool> VIPUnlockStats = new SerializableDictionary<string, bool>();


    public GameObject prevPageBtn, nextPageBtn;
    public GameObject[] vipSelectionBtn;

    public GameObject displayPageIcon;
    public GameObject displaySelectPageIcon;
    public GameObject displayBar;

    public static VIPDialogController _Instance;
    public Material tranMat, vipMat;
    public int currentPage;
    /// <summary>
    /// Local x spacing between page icons on displayBar.
    /// </summary>
    private float btnDistance = 0.03f;

    public static int numOfVIPPage;
    /// <summary>
    /// Static, so the XML is loaded only once, even if a new controller is created later.
    /// </summary>
    static bool _IsInited = false;

	// Use this for initialization
    public void Awake()
    {
        if (FindObjectsOfType(typeof(VIPDialogController)).Length > 1)
        {
            Debug.LogWarning("More than 1 VIPDialog Controller");
            DestroyImmediate(gameObject);
            return;
        }
        _Instance = this;
        initXML();
        _IsInited = true;
    }

    public void initXML()
    {
        if(_IsInited)
        {
            return;
        }
        TextAsset TextAssetData = (TextAsset)Resources.Load("XML/VIPDialogListData");
        VIPDialogList = new List<VIPDialogList>(GameSerializer.DeserializeObject2<VIPDialogList[]>(TextAssetData.text));
        // Pages = ceil(entries / buttons). Example: 10 entries on 4 buttons gives 3 pages.
        numOfVIPPage = (int)Mathf.Ceil((float)VIPDialogList.Count / vipSelectionBtn.Length);

        TextAssetData = (TextAsset)Resources.Load("XML/VIPData");
        List<VIPData> tempVIPData = new List<VIPData>(GameSerializer.DeserializeObject2<VIPData[]>(TextAssetData.text));
        for (int i = 0; i < tempVIPData.Count; i++)
        {
            // Duplicate assetPath entries are skipped; the first one wins.
            if (!VIPDatas.ContainsKey(tempVIPData[i].assetPath))
            {
                VIPDatas.Add(tempVIPData[i].assetPath, tempVIPData[i]);
            }
        }
    }

    public static void InitVipDialog()
    {
        // Opening the dialog always starts on the first page.
        _Instance.currentPage = 0;
        _Instance.OpenVIPDialog();
    }
    public void OpenVIPDialog()
    {
        GameController.ShowManagePanel(GameDialogPanelType.VIPSelectionDialog);
        _Instance.updateVIPBtn();
    }

    public void updateVIPBtn()
    {
        createPageDisplay();

        for (int i = 0; i < vipSelectionBtn.Length; i++)
        {
            // Example: with 4 buttons, page 1 shows entries 4 to 7; buttons past the end of the
            // list are hidden.
            int idx = i + currentPage * vipSelectionBtn.Length;
            if (idx < VIPDialogList.Count)
            {
                vipSelectionBtn[i].SetActive(true);
                VIPDialogSelectionBtn vipBtn = vipSelectionBtn[i].GetComponent<VIPDialogSelectionBtn>();
                // The lookup throws if a vipID has no matching entry in VIPDatas.
                VIPData tempVD = VIPDatas[VIPDialogList[idx].vipID];

                // Stores the key that the button sends back through clickedSelectionBtn.
                vipBtn.vipName = tempVD.assetPath;

                // VIPs that have never appeared get a lock icon and the transparent material
                // instead of their thumbnail.
                if (VIPSystem.DidVIPEverAppear(tempVD.assetPath))
                {
                    vipBtn.lockIcon.SetActive(false);
                    vipBtn.btnIcon.material = vipMat;
                    vipBtn.btnIcon.material.mainTexture = (Texture)Resources.Load(tempVD.thumbnailPath);
                }
                else
                {
                    vipBtn.lockIcon.SetActive(true);
                    vipBtn.btnIcon.material = tranMat;
                }
            }
            else
            {
                vipSelectionBtn[i].SetActive(false);
            }
        }

        checkPage();
    }

    void createPageDisplay()
    {
        // Icon i is placed at midpoint - i * btnDistance. Example: 3 pages give midpoint 0.045,
        // and icons at 0.045, 0.015 and -0.015.
        float midpoint = (numOfVIPPage * btnDistance) / 2f;

        if (displayBar.transform.childCount > 0)
        {
            DisplayPageIcon[] dpi = displayBar.GetComponentsInChildren<DisplayPageIcon>();
            for (int i = 0; i < dpi.Length; i++)
            {
                // DestroyImmediate clears the old icons at once, so each refresh starts from an
                // empty bar.
                DestroyImmediate(dpi[i].gameObject);
            }
        }

        for (int i = 0; i < numOfVIPPage; i++)
        {
            GameObject pageIconPrefab;
            if (i == currentPage)
            {
                pageIconPrefab = displaySelectPageIcon;
            }
            else
            {
                pageIconPrefab = displayPageIcon;
            }

            GameObject temp = Instantiate(pageIconPrefab) as GameObject;
            temp.transform.parent = displayBar.transform;
            // y copies displayBar's own local y, and z is fixed at 0.5.
            temp.transform.localPosition = new Vector3((midpoint - i * btnDistance), displayBar.transform.localPosition.y, 0.5f);
        }
    }

    void checkPage()
    {
        // With a single page, both arrow buttons end up hidden.
        if (currentPage == numOfVIPPage - 1)
        {
            //last page
            nextPageBtn.SetActive(false);
        }
        else
        {
            nextPageBtn.SetActive(true);
        }


        if (currentPage > 0)
        {
            //has previous page
            prevPageBtn.SetActive(true);
        }
        else
        {
            prevPageBtn.SetActive(false);
        }
    }

    public void turnNextPage()
    {
        // Keeps the page in range; the buttons are refreshed either way.
        if (currentPage != numOfVIPPage - 1)
        {
            currentPage++;
        }
        updateVIPBtn();
    }

    public void turnPrevPage()
    {
        if (currentPage > 0)
        {
            currentPage--;
        }
        updateVIPBtn();
    }

    public void closeVIPSelectionDialog()
    {
        GameController.CloseManagePanel(GameDialogPanelType.VIPSelectionDialog);
    }

    public void backMainMenu()
    {
        closeVIPSelectionDialog();
        MainMenuController.InitMainMenuPage();
    }

    public void clickedBtn(VIPDialogBtnType vdt)
    {
        // Any other button type does nothing.
        switch (vdt)
        {
            case VIPDialogBtnType.NextPage:
                AudioController.PlayOneShot(AudioResourceList.ClickUISnd);
                turnNextPage();
                break;
            case VIPDialogBtnType.PreviousPage:
                AudioController.PlayOneShot(AudioResourceList.ClickUISnd);
                turnPrevPage();
                break;
            case VIPDialogBtnType.InfoPageClose:
                AudioController.PlayOneShot(AudioResourceList.NegativeUISnd);
                returnVIPSelectionDialog();
                break;
            case VIPDialogBtnType.SelectionPageClose:
                AudioController.PlayOneShot(AudioResourceList.NegativeUISnd);
                backMainMenu();
                break;
        }
    }

    

    public void returnVIPSelectionDialog()
    {
        closeVIPInfoDialog();
        OpenVIPDialog();
    }

    public void closeVIPInfoDialog()
    {
        vipInfoController.closeVIPInfo();
    }

    /// <summary>
    /// vipID is the assetPath the button received in updateVIPBtn.
    /// </summary>
    public void clickedSelectionBtn(string vipID)
    {
        closeVIPSelectionDialog();
        AudioController.PlayOneShot(AudioResourceList.PositiveUISnd);
        vipInfoController.initVIPInfo(VIPDatas[vipID]);
    }

    void LateUpdate()
    {
        // The info panel is checked first, so Escape goes from info back to selection before it
        // leaves to the main menu.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Panel state is checked on each dialog's parent object, the object GameController
            // opens and closes.
            if(GameController.IsPanelOpened(vipInfoDialog.transform.parent.gameObject))
            {
                AudioController.PlayOneShot(AudioResourceList.NegativeUISnd);
                returnVIPSelectionDialog();
            }
            else if (GameController.IsPanelOpened(vipSelectionDialog.transform.parent.gameObject))
            {
                AudioController.PlayOneShot(AudioResourceList.NegativeUISnd);
                backMainMenu();
            }
        }
    }
}

/// <summary>
/// One XML entry in the selection order; it names a VIP by its VIPData assetPath.
/// </summary>
public class VIPDialogList
{
	public string vipID;
}
