/*
 * Drives a paged staff book UI that shows staff records a fixed number per page, one record per
 * selection button, and routes hire, recover, train, duty and rest actions to StaffManager before
 * redrawing the page. A single instance registers itself in Awake, computes the page count and
 * subscribes to path-check events so buttons for staff being prepared show a blocking page until
 * the check ends. Opening runs openPanel, picks the page, builds buttons and loads materials;
 * closing clears the materials before unloading resources. Tutorial prompts are shown, hidden or
 * destroyed from the current TutorSystem step whenever the book opens or a step finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StaffBookController : MonoBehaviour
{
    /// <summary>
    /// Raised by TrainStaff with the trained staff's ID, after the page has been redrawn.
    /// </summary>
    public delegate void StringDelegate(string staffID);
    public static event StringDelegate OnStaffTrained;

    /// <summary>
    /// Raised from closePanel each time an open book is closed.
    /// </summary>
    public delegate void EmptyDelegarte();
    public static event EmptyDelegarte OnCloseStaffBook;

    public GameObject[] selectionBtn;
    /// <summary>
    /// Parallel to selectionBtn: entry i holds the ID shown on button i, and it is rebuilt to the
    /// button count in init.
    /// </summary>
    public string[] selectionBtnID;
    
    /// <summary>
    /// Set only by the instance that survives the duplicate check in Awake; every static method
    /// here reads it.
    /// </summary>
    private static StaffBookController _Instance;
    
    /// <summary>
    /// Total page count, worked out once in init.
    /// </summary>
    private int staffBookOwnPage;
    public GameObject nextPageBtn;
    public GameObject prevPageBtn;

    public GameObject displayPageIcon;
    public GameObject displaySelectPageIcon;

    public GameObject displayBar;
    /// <summary>
    /// Local x spacing between page indicator icons in createPageDisplay.
    /// </summary>
    private float btnDistance = 0.03f;

    public GameObject staffBookObj;
    public GameObject staffPanel;

    public TweenElement tweenElement;
    public Renderer bgRd;
    public Renderer[] selectionRd;
    public Renderer[] selectionPrepareRd;
    private string bgPath = "UI/Materials/waiterbook_ui_h";
    private string selectionPath = "UI/Materials/waiterbook_ui_a";
    private string selectionPreparePath = "UI/Materials/waiterbook_ui_blockPage";

    /// <summary>
    /// This list save staff ID for storing the staff on the book that are preparing to be rotated before the process is finish.
    /// </summary>
    public List<string> preparingStaff = new List<string>();
    public GameObject loadingScreen;
    /// <summary>
    /// Zero-based index of the page now on screen.
    /// </summary>
    private int currentPage;
    /// <summary>
    /// Guards openPanel and closePanel so a repeated open or close does nothing.
    /// </summary>
    private bool _isPanelOpened;


    public GameObject tutorStepA;
    public GameObject tutorStepB;
    public GameObject tutorStepC;
    public GameObject tutorStepD;
    public GameObject tutorBG;

    public void Awake()
    {
        // A second controller destroys its whole GameObject and returns before init or
        // addListener, so only the first instance holds _Instance and event subscriptions.
        if (FindObjectsOfType(typeof(StaffBookController)).Length > 1)
        {
            Debug.LogWarning("More than 1 StaffBook Controller");
            DestroyImmediate(this.gameObject);
            return;
        }
        _Instance = this;
        init();
        addListener();
        startCheckTutor();
    }

    public void OnDestroy() {
        removeListener();
    }

    public static StaffBookController GetIntance()
    {
        return _Instance;
    }

    /// <summary>
    /// Related to the firsttime start tutorial. If user open staffbook during tutorial, run this function that will check the current tutorial status and start accordingly.
    /// </summary>
    private void startCheckTutor() {
        // Each check moves the tutorial forward from a stored state. If step 8 is done but 9 is
        // not, 9 is marked done. If 16 is done but 17 is not, the whole tutorial is finished. If
        // step 15 is still needed and 16 is not done, the tutorial is set back to step 14.
        if (!TutorSystem.CheckTutorFinish(9) && TutorSystem.CheckTutorFinish(8))
        {
            TutorSystem.FinishedTutorStep(9);
        }

        if (!TutorSystem.CheckTutorFinish(17) && TutorSystem.CheckTutorFinish(16))
        {
            finishAllTutor();
        }

        if (TutorSystem.checkNeedTutor(15) && !TutorSystem.CheckTutorFinish(16))
        {
            TutorSystem.BackToTutorStep(14);
        }
    }

    public void createTutor()
    {
        // First, prompts that can no longer be needed are removed. Past step 17 every prompt and
        // the background are destroyed, and from steps 9 to 17 only prompt A is. Then the exact
        // current step picks which single prompt is active. Steps other than 8, 9, 16 and 17 leave
        // visibility as it is. Each field is null-checked because an earlier call may already have
        // destroyed it.
        if (TutorSystem.checkCurrentTutorStep() > 17)
        {
            if (tutorStepB != null)
            {
                Destroy(tutorStepB);
            }

            if (tutorStepA != null)
            {
                Destroy(tutorStepA);
            }

            if (tutorStepC != null)
            {
                Destroy(tutorStepC);
            }
            if (tutorStepD != null)
            {
                Destroy(tutorStepD);
            }

            if (tutorBG != null)
            {
                Destroy(tutorBG);
            }
        }
        else if (TutorSystem.checkCurrentTutorStep() > 8)
        {
            if (tutorStepA != null)
            {
                Destroy(tutorStepA);
            }
        }

        // Step 8 leaves tutorBG as it is, while steps 9 and 17 hide it.
        if (TutorSystem.checkCurrentTutorStep() == 8)
        {
            if (tutorStepD != null)
            {
                tutorStepD.SetActive(false);
            }
            if (tutorStepB != null)
            {
                tutorStepB.SetActive(false);
            }
            if (tutorStepC != null)
            {
                tutorStepC.SetActive(false);
            }
            if (tutorStepA != null)
            {
                tutorStepA.SetActive(true);
            }

        }

        else if (TutorSystem.checkCurrentTutorStep() == 9)
        {
            if (tutorStepD != null)
            {
                tutorStepD.SetActive(true);
            }
            if (tutorStepB != null)
            {
                tutorStepB.SetActive(false);
            }
            if (tutorStepC != null)
            {
                tutorStepC.SetActive(false);
            }
            if (tutorStepA != null)
            {
                tutorStepA.SetActive(false);
            }

            if (tutorBG != null)
            {
                tutorBG.SetActive(false);
            }
        }
        else if (TutorSystem.checkCurrentTutorStep() == 16)
        {
            if (tutorStepD != null)
            {
                tutorStepD.SetActive(false);
            }
            if (tutorStepB != null)
            {
                tutorStepB.SetActive(true);
            }
            if (tutorStepC != null)
            {
                tutorStepC.SetActive(false);
            }
            if (tutorStepA != null)
            {
                tutorStepA.SetActive(false);
            }
        }
        else if (TutorSystem.checkCurrentTutorStep() == 17)
        {
            if (tutorStepD != null)
            {
                tutorStepD.SetActive(false);
            }
            if (tutorStepB != null)
            {
                tutorStepB.SetActive(false);
            }
            if (tutorStepC != null)
            {
                tutorStepC.SetActive(true);
            }
            if (tutorStepA != null)
            {
                tutorStepA.SetActive(false);
            }

            if (tutorBG != null)
            {
                tutorBG.SetActive(false);
            }
        }
    }

    public void finishTutor(int step)
    {
        TutorSystem.FinishedTutorStep(step);
        // The prompts are rebuilt for the next step once this one reads as finished.
        if (TutorSystem.CheckTutorFinish(step))
        {
            createTutor();
        }
    }

    public void finishAllTutor() {
        // Step 17 is finished before GameController applies the final tutorial settings.
        finishTutor(17);
        GameController.FinishTutorSetting();
    }

    /// <summary>
    /// Initialize parameter according to the current game status, especially the amount of button of page total
    /// </summary>
    public void init()
    {
        // Ceiling division so a partial last page still counts, for example 13 staff over 6
        // buttons gives ceil(2.17) = 3 pages.
        staffBookOwnPage = (int)Mathf.Ceil((float)StaffManager.StaffDatas.Count / selectionBtn.Length);
        selectionBtnID = new string[selectionBtn.Length];
    }

    public void addListener()
    {
        StaffManager.OnIndividualStaffPathCheckStarted += onStaffPreparing;
        // The removal in removeListener builds a fresh delegate, which still matches because
        // delegate equality compares target and method.
        StaffPathChecker.OnPathsChecked += new StaffPathChecker.StaffPathCheckerDelegate(onPathChecked);
    }

    public void removeListener()
    {
        StaffManager.OnIndividualStaffPathCheckStarted -= onStaffPreparing;
        StaffPathChecker.OnPathsChecked -= new StaffPathChecker.StaffPathCheckerDelegate(onPathChecked);
    }

    /// <summary>
    /// Add staff that are preparing to be rotate before process finish.
    /// </summary>
    /// <param name="StaffID"></param>
    public void onStaffPreparing(string StaffID)
    {
        // The ID is kept in the list so createStaffBtn can restore the blocking page after a page
        // turn; then every visible button whose ID is in the list is blocked.
        preparingStaff.Add(StaffID);

        for (int i = 0; i < selectionBtnID.Length; ++i)
        {
            for (int j = 0; j < preparingStaff.Count; ++j)
            {
                if (selectionBtnID[i] == preparingStaff[j])
                {
                    StaffSelection tempSS = selectionBtn[i].GetComponent<StaffSelection>();
                    tempSS.isPreparing = true;
                    tempSS.switchBlockPage(true);
                }
            }
        }
    }

    /// <summary>
    /// When the rotation process is finish reset the variable here.
    /// </summary>
    /// <param name="spc"></param>
    public void onPathChecked(StaffPathChecker spc)
    {
        // The list is replaced rather than edited, and only buttons whose blocking page is active
        // in the hierarchy are reset.
        preparingStaff = new List<string>();
        for (int i = 0; i < selectionBtnID.Length; ++i)
        {
            StaffSelection tempSS = selectionBtn[i].GetComponent<StaffSelection>();
            if (tempSS.preparingBlockPage.activeInHierarchy)
            {
                tempSS.isPreparing = false;
                tempSS.switchBlockPage(false);
            }
        }
    }





    /// <summary>
    /// Simplify function to init staffbook
    /// </summary>
    public static void initStaffBook()
    {
        // An empty ID makes the book open on the first page.
        initStaffBook(string.Empty);
    }

    /// <summary>
    /// Init staffbook require staffID if user went through staff upgrade process stateA
    /// </summary>
    /// <param name="toStaffID"></param>
    public static void initStaffBook(string toStaffID)
    {

        // openPanel comes first so the loading screen covers the button rebuild; if the book is
        // already open it does nothing and the page is still rebuilt.
        _Instance.openPanel();
        if (toStaffID == string.Empty)
        {
            _Instance.currentPage = 0;
        }
        else
        {
            _Instance.checkStaffPage(toStaffID);
        }

        _Instance.createStaffBtn();
        _Instance.loadUI(true);

        // Opening the book completes the staff-touch step or step 15. For step 15 the camera pan
        // reference is also cleared. createTutor then shows the prompt for whatever step is now
        // current.
        if (TutorSystem.checkCurrentTutorStep() == ConstantsTutorial.TUTOR_STAFF_TOUCH)
        {
            _Instance.finishTutor(ConstantsTutorial.TUTOR_STAFF_TOUCH);
        }
        else if (TutorSystem.checkCurrentTutorStep() == 15)
        {
            _Instance.finishTutor(15);
            GameController.GetInstance().touchOrbit.cameraPanAgent.setReferenceDestination(null);
        }
        _Instance.createTutor();
        TutorSystem.ShowGameTips(TipsType.StaffUpgradeTips);
    }

    /// <summary>
    /// Check staff page to let navigation to turn to the page where package should be
    /// </summary>
    /// <param name="staffID"></param>
    private void checkStaffPage(string staffID)
    {
        // The loop does not stop at a match, so with duplicate IDs the last match sets the page.
        // If there is no match, currentPage keeps its earlier value.
        for (int i = 0; i < StaffManager.StaffDatas.Count; ++i)
        {
            if (StaffManager.StaffDatas[i].staffID == staffID)
            {
                // i / selectionBtn.Length is integer division, so Floor gets a whole number: with
                // 6 buttons, staff index 13 gives page 2.
                currentPage = (int)Mathf.Floor((float)(i / selectionBtn.Length));
            }
        }
    }

    /// <summary>
    /// Load the book materials when shown and release them when hidden.
    /// </summary>
    /// <param name="isOn"></param>
    private void loadUI(bool isOn)
    {
        if (isOn == true)
        {
            // Resources.Load is called for each renderer. All renderers in a group share one asset
            // path and so get the same material.
            bgRd.material = Resources.Load(bgPath) as Material;
            for (int i = 0; i < selectionRd.Length; ++i)
            {
                selectionRd[i].material = Resources.Load(selectionPath) as Material;
            }

            for(int i = 0; i < selectionPrepareRd.Length; ++i)
            {
                selectionPrepareRd[i].material = Resources.Load(selectionPreparePath) as Material;
            }
        }
        else
        {
            // Clearing the material references lets the later UnloadResourceAssets call in
            // closePanel release these materials.
            bgRd.material = null;
            for (int i = 0; i < selectionRd.Length; ++i)
            {
                selectionRd[i].material = null;
            }

            for (int i = 0; i < selectionPrepareRd.Length; ++i)
            {
                selectionPrepareRd[i].material = null;
            }
        }
    }






    /// <summary>
    /// Open staffbook, create btn and switch off staff list game object.
    /// </summary>
    public void openPanel()
    {
        if (!_isPanelOpened)
        {
            _isPanelOpened = true;
            // The same UnloadResourceAssets call with 260 runs on close and on some page turns.
            OptimizationUtils.UnloadResourceAssets(260f);
            loadingScreen.SetActive(true);
            StaffManager.SwitchStaffBook(true);
            TweenController.NoTweenMovementDispaly(tweenElement, TweenType.ActiveDisplay);

            // The coroutine hides the loading screen one frame later.
            StartCoroutine(displayPanel());
        }
    }

    /// <summary>
    /// Switch off loading screen on next frame to ensure that there is no complex action is running while updating staffbook.
    /// </summary>
    /// <returns></returns>
    public IEnumerator displayPanel()
    {
        // Yielding null resumes on the next frame, after the rebuild started this frame is done.
        yield return null;
        loadingScreen.SetActive(false);
    }

    
    /// <summary>
    /// Close panel, prepare to hide staffbook, switch off all meterial to optimize before panel is true off.
    /// </summary>
    public void closePanel()
    {
        if (_isPanelOpened)
        {
            _isPanelOpened = false;
            // loadUI(false) runs before the unload at the end so the book's materials are no
            // longer referenced when unloading.
            StaffManager.SwitchStaffBook(false);
            TweenController.NoTweenMovementDispaly(tweenElement, TweenType.DeactiveDisplay);
            loadUI(false);
            
            if (OnCloseStaffBook != null)
            {
                OnCloseStaffBook();
            }

            // Closing finishes step 9 if it is still pending; once step 16 is done it finishes
            // the tutorial with step 17.
            if (!TutorSystem.CheckTutorFinish(9))
            {
                finishTutor(9);
            }
            else if (TutorSystem.CheckTutorFinish(16) && !TutorSystem.CheckTutorFinish(17))
            {
                finishAllTutor();
            }
            OptimizationUtils.UnloadResourceAssets(260f);
        }
    }

    /// <summary>
    /// Run when open book and switch page
    /// </summary>
    public void createStaffBtn()
    {
        // Page icons are rebuilt before the buttons, and checkPage runs last so the arrows match
        // currentPage.
        createPageDisplay();



        for (int i = 0; i < selectionBtn.Length; ++i)
        {
            // Absolute staff index for this button, for example button 2 on page 1 with 6 buttons
            // is index 8.
            int index = i + (currentPage * selectionBtn.Length);

            if (index < StaffManager.StaffDatas.Count)
            {
                selectionBtn[i].SetActive(true);
                StaffSelection tempSS = selectionBtn[i].GetComponent<StaffSelection>();
                tempSS.initSelection(StaffManager.StaffDatas[index]);
                selectionBtnID[i] = StaffManager.StaffDatas[index].staffID;
                // The blocking state is reset first because the button may have shown different
                // staff before the page turn. It is then set again if this staff is still in
                // preparingStaff.
                tempSS.isPreparing = false;
                tempSS.switchBlockPage(false);
                for (int j = 0; j < preparingStaff.Count; ++j)
                {
                    if(selectionBtnID[i] == preparingStaff[j])
                    {
                        tempSS.isPreparing = true;
                        tempSS.switchBlockPage(true);
                    }
                }
            }
            else
            {
                // Buttons past the end of the list are hidden, and their selectionBtnID entries
                // keep the previous values.
                selectionBtn[i].SetActive(false);
            }
        }

        checkPage();
    }

    private void createPageDisplay()
    {
        // Half the full row width, so icons sit centred around zero and run from right to left.
        // With 3 pages: 0.045, 0.015, -0.015.
        float totalWidth = (staffBookOwnPage * btnDistance) / 2;

        if (displayBar.transform.childCount > 0)
        {
            DisplayPageIcon[] tempDPI = displayBar.GetComponentsInChildren<DisplayPageIcon>();
            for (int i = 0; i < tempDPI.Length; ++i)
            {
                // DestroyImmediate removes the old icons at once, so they never sit beside the new
                // ones in the same frame.
                DestroyImmediate(tempDPI[i].gameObject);
            }
        }

        for (int i = 0; i < staffBookOwnPage; ++i)
        {
            GameObject useModel;
            if (i == currentPage)
            {
                useModel = displaySelectPageIcon;
            }
            else
            {
                useModel = displayPageIcon;
            }

            // The highlighted prefab is used only at currentPage's index.
            GameObject pageIcon = Instantiate(useModel) as GameObject;
            
            pageIcon.transform.parent = displayBar.transform;
            pageIcon.transform.localPosition = new Vector3(totalWidth - (i * btnDistance), displayBar.transform.localPosition.y, 0.5f);
        }
    }

    /// <summary>
    /// Check to see if the page is the last one.
    /// </summary>
    private void checkPage()
    {
        //max page
        if (currentPage == staffBookOwnPage - 1)
        {
            // With 3 pages, page 2 hides the next button and page 0 hides the previous button,
            // while page 1 shows both.
            nextPageBtn.SetActive(false);
        }
        else
        {
            nextPageBtn.SetActive(true);
        }

        //first page
        if (currentPage > 0)
        {
            prevPageBtn.SetActive(true);
        }
        else
        {
            prevPageBtn.SetActive(false);
        }
    }

    public void turnNextPage()
    {
        int previousPage = currentPage;

        // At the last page the index stays put, yet the buttons are still rebuilt.
        if (currentPage != staffBookOwnPage - 1)
        {
            ++currentPage;
        }
        createStaffBtn();

        // Resources are unloaded only when the page really changed and landed on a multiple of 3,
        // for example moving from 2 to 3.
        if (previousPage != currentPage && currentPage % 3 == 0)
        {
            OptimizationUtils.UnloadResourceAssets(260);
        }
    }

    public void turnPrevPage()
    {
        int previousPage = currentPage;

        if (currentPage > 0)
        {
            --currentPage;
        }
        createStaffBtn();

        // Moving from 1 back to 0 also meets this rule, because 0 % 3 is 0.
        if (previousPage != currentPage && currentPage % 3 == 0)
        {
            OptimizationUtils.UnloadResourceAssets(260);
        }
    }

    /// <summary>
    /// For mannipulation of staff status on staffbook, btn active/ inactive/ created/ move but not yet upgrade/ etc
    /// </summary>
    /// <param name="sd"></param>
    public static void HireStaff(StaffData sd)
    {
        StaffManager.HireStaff(sd);
        // finishTutor already calls createTutor when step 8 reads as finished, and the call after
        // it refreshes prompts in either case.
        _Instance.finishTutor(8);
        _Instance.createTutor();
        _Instance.createStaffBtn();
    }

    public static void RecoverStaff(StaffData sd)
    {
        StaffManager.RecoverStaff(sd);
        // Recovering a staff member completes tutorial step 16, the same step WakeUpStaff
        // completes.
        _Instance.finishTutor(16);
        _Instance.createTutor();
        _Instance.createStaffBtn();
    }

    public static void TrainStaff(StaffData sd)
    {
        StaffManager.TrainStaff(sd);
        _Instance.createStaffBtn();

        if (OnStaffTrained != null)
        {
            // Subscribers are told after the page shows the trained staff's new state.
            OnStaffTrained(sd.staffID);
        }
    }



    public static void ChangeStaffDutyStats(StaffData sd, StaffDutyState sds, bool save)
    {
        StaffManager.ChangeStaffDutyStats(sd, sds, save);
    }

    public static void ChangeStaffDutyStats(StaffData sd, StaffDutyState sds)
    {
        // This overload always passes true for save.
        ChangeStaffDutyStats(sd, sds, true);
    }

    /// <summary>
    /// Static method for TutorRevolver button to uses there.
    /// </summary>
    /// <param name="sd"></param>
    /// <returns></returns>
    public static int RecoverPrice(StaffData sd)
    {
        return StaffManager.RecoverPrice(sd);
    }

    public static void ClickedDuty(StaffData sd) {

        StaffSaveData ssd = _Instance.getStaffSaveData(sd);

        // Going off duty is always allowed. Going on duty needs StaffManager.CheckCanOnDuty, and
        // if it fails a localized limit message is shown and the page is not redrawn.
        if (ssd.isOnDuty)
        {
            StaffManager.SwitchDuty(sd);
            _Instance.createStaffBtn();
        }
        else
        {
            // Check maximum last status
            if (StaffManager.CheckCanOnDuty())
            {
                StaffManager.SwitchDuty(sd);
                _Instance.createStaffBtn();
            }
            else
            {
                // Warning Message Notice full duty
                GameController.ShowManagePanel(GameDialogPanelType.MsgDialog2, Language.Get("STORE_STAFF_LIMIT_ALERT"));
            }
        }
    }

    public static void WakeUpStaff(StaffData sd)
    {
        StaffManager.WakeUpStaff(sd);
        _Instance.finishTutor(16);
        _Instance.createStaffBtn();
    }

    public static void FinishResting(StaffData sd, bool save)
    {
        StaffManager.FinishResting(sd, save);
    }

    // ----------------- used by UI event to call -----------------------------//
    public void clickedStaffBookBtn(StaffBookBtnType sbbt)
    {
        switch (sbbt)
        {
            case StaffBookBtnType.Close:
                // The close action plays two one-shot sounds, while the page turns play only sound
                // 4.
                AudioController.PlayOneShot(AudioType.Button);
                AudioController.PlayOneShot(2);
                closePanel();
                break;

            case StaffBookBtnType.NextPage:
                AudioController.PlayOneShot(4);
                turnNextPage();
                break;
            case StaffBookBtnType.PrevPage:
                AudioController.PlayOneShot(4);
                turnPrevPage();
                break;
        }
    }

    public StaffSaveData getStaffSaveData(StaffData sd)
    {
        // Looks up save data by staff ID in StaffManager's keyed collection.
        return StaffManager.StaffSaveDatas[sd.staffID];
    }

    private void LateUpdate() {
        // Escape closes the book only while it is open and none of the listed dialogs is showing.
        // It goes through clickedStaffBookBtn, so the close sounds play as they do for the button.
        if (Input.GetKeyUp(KeyCode.Escape)
            && _isPanelOpened
            && !GameController.IsPanelOpened(GameDialogPanelType.MsgDialog2)
            && !GameController.IsPanelOpened(GameDialogPanelType.MsgDialog)
            && !GameController.IsPanelOpened(GameDialogPanelType.NotificationPanel)
            && !GameController.IsPanelOpened(GameDialogPanelType.OfflineEarning)
            && !GameController.IsPanelOpened(GameDialogPanelType.QuestCompleteDialog)
            )
        {
            clickedStaffBookBtn(StaffBookBtnType.Close);
        }
    }

}
