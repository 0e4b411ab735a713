/*
 * Shows one staff member's page. initSelection takes the static data and, when the staff is hired,
 * its save entry from StaffManager, then fills the level, name, hire, recover, train, duty and
 * timer widgets and the four ability bars. StaffSelectionBtn forwards touches to
 * clickedSelectionBtn, which plays a sound and hands the action to StaffBookController. Update
 * reruns the timer, recover and rest checks every frame, and checkTimer also asks
 * StaffBookController to advance the duty state once a work or rest time has run out. A null ssd
 * means the staff is not hired, and every check branches on that.
 */
using UnityEngine; 

public class StaffSelectionBtn : GUI3D{

    public StaffSelection staffSelection;
    public StaffSelectionBtnType staffSelectionBtnType;

    /// <summary>
    /// Any touch that begins on this button acts as a click; the selection page picks the action
    /// from staffSelectionBtnType.
    /// </summary>
    private void FingerBegin(FingerTouch fingerTouch){
        ClickButton();
    }

    private void ClickButton(){
        staffSelection.clickedSelectionBtn(staffSelectionBtnType);
    }
}

public class StaffSelection : MonoBehaviour {



    //----- for staff system -----
    public StaffAbilityBar speedBar;
    public StaffAbilityBar tipsBar;
    public StaffAbilityBar happinessBar;
    public StaffAbilityBar healthBar;

    public TextMesh levelText;
    public TextMesh staffNameText;
    public TextMesh dutyText;
    public TextMesh timerRemainAText;
    public TextMesh sleepingText;
    public TextMesh timerRemainBText;
    public TextMesh refillPriceText;
    public TextMesh trainPriceText;
    public TextMesh hirePriceText;

    public Renderer staffIcon;
    public Renderer remainingTimeIcon;
    public Renderer dutyIcon;

    public GameObject hireBtn;
    public GameObject refillPowerBtn;
    public GameObject trainBtn;
    public GameObject onDutyBtn;
    public GameObject wakeUpBtn;
    public GameObject sleepingTimer;
    public GameObject workingTimer;
    public GameObject restingTimer;

    public GameObject hireByCoinIcon;
    public GameObject hireByPCoinIcon;

    public GameObject trainByCoinIcon;
    public GameObject trainByPCoinIcon;

    public GameObject recoverByCoinIcon;
    public GameObject recoverByPCoinIcon;

    public GameObject preparingBlockPage;

    /// <summary>
    /// Indexes into currentStaffData.staffLvData for the bars; initSelection keeps nextStaffLv
    /// inside the array, equal to currentStaffLv when there is no next level.
    /// </summary>
    public int currentStaffLv;
    public int nextStaffLv;

    /// <summary>
    /// Save entry for currentStaffData, or null when the staff has not been hired; set by
    /// initSelection and read by every check.
    /// </summary>
    public StaffSaveData ssd;
    public StaffData currentStaffData;

    /// <summary>
    /// While true, initSelection leaves the preparing block page as it is instead of hiding it.
    /// </summary>
    public bool isPreparing = false;

    public Material onDutyMat;
    public Material offDutyMat;

    /// <summary>
    /// Must run before Update is useful, since every per-frame check reads currentStaffData.
    /// enableArrow decides whether the bars preview the next level's value; freezeArrow switches
    /// the level label to the max-level text.
    /// </summary>
    public void initSelection(StaffData sd){
        bool enableArrow = true;
        bool freezeArrow = false;
        currentStaffLv = 0;
        nextStaffLv = 0;


        currentStaffData = sd;

        ssd = null;

        // Hired staff show the saved level and the next one. Example with staffLvData of length 3:
        // saved level 1 gives next 2; saved level 2 gives next 3, clamped back to 2, and the label
        // turns to max level.
        if(StaffManager.StaffSaveDatas.ContainsKey(sd.staffID)){
            ssd = StaffManager.StaffSaveDatas[sd.staffID];

            //Max level
            currentStaffLv = ssd.currentLv;
            nextStaffLv = currentStaffLv + 1;

            if(nextStaffLv > sd.staffLvData.Length - 1){
                nextStaffLv = sd.staffLvData.Length - 1;
                enableArrow = false;
                freezeArrow = true;
            }
                
        }
        else if(sd.staffLvData.Length == 1){
            freezeArrow = true;
            enableArrow = false;
        }
        else{
            currentStaffLv = 0;
            nextStaffLv = 0;
            enableArrow = false;
        }

        if(!freezeArrow){
            // Levels are stored from 0 but shown from 1, so saved level 0 reads as level 1.
            levelText.text = Language.Get("LEVEL") + " " + (currentStaffLv + 1);

        }
        else{
            levelText.text = Language.Get("STORE_LV_MAX") + "\n" + Language.Get("LEVEL");
        }

        staffNameText.text = Language.Get(sd.staffName,"Staff");

        // These checks read ssd and currentStaffData, so they run after both are set above.
        checkHire();
        checkRecover();
        checkTrain();
        checkDuty();
        checkTimer();

        updateSpeedBar(enableArrow);
        updateTipsBar(enableArrow);
        updateHappyBar(enableArrow);
        updateHealthBar(enableArrow);

        if(!isPreparing){
            switchBlockPage(false);
        }
    }

    /// <summary>
    /// Unhired staff get no duty text and the off-duty icon.
    /// </summary>
    void checkDuty(){
        if(ssd != null){
            if(ssd.isOnDuty){
                dutyText.text = Language.Get("STORE_ON_DUTY");
                dutyIcon.material = onDutyMat;
            }
            else{
                dutyText.text = Language.Get("STORE_OFF_DUTY");
                dutyIcon.material = offDutyMat;
            }
        }
        else{
            dutyText.text = string.Empty;
            dutyIcon.material = offDutyMat;
        }
    }

    /// <summary>
    /// Chooses which timer widget, wake-up button and face image match ssd.staffDutyState, and
    /// writes the time left. Both timer texts always get the same string; only which one is visible
    /// differs between states.
    /// </summary>
    void checkTimer(){
        string normalFace = string.Empty;
        if(ssd != null){ 
            float remainSec = 0;

            switch(ssd.staffDutyState){
                case StaffDutyState.Working:
                    sleepingTimer.SetActive(false);
                    restingTimer.SetActive(false);
                    workingTimer.SetActive(true);
                    wakeUpBtn.SetActive(false);
                    // A negative remaining time means the work period is over: the display stops
                    // at zero and the staff is moved to Sleeping, while this call still shows the
                    // Working layout.
                    remainSec = TimeManager.GetRemainingTime(ssd.workFinishTime);

                    if(remainSec < 0){
                        remainSec = 0;
                        StaffBookController.ChangeStaffDutyStats(currentStaffData,StaffDutyState.Sleeping,false);
                    }

                    timerRemainAText.gameObject.SetActive(true);
                    timerRemainBText.gameObject.SetActive(false);

                    timerRemainAText.text = TimeUtils.GetHoursMinsString(remainSec);
                    timerRemainBText.text = TimeUtils.GetHoursMinsString(remainSec);

                    normalFace = currentStaffData.normalThumbnailPath;
                    break;

                // Resting sets no timer text here; restUpdate fills timerRemainAText each frame
                // for this state, as it does for FullPowerAndOffDuty.
                case StaffDutyState.Resting:
                    sleepingTimer.SetActive(false);
                    restingTimer.SetActive(true);
                    workingTimer.SetActive(false);
                    wakeUpBtn.SetActive(false);
                    normalFace = currentStaffData.normalThumbnailPath;
                    break;

                // When the rest time runs out, an on-duty staff waits for the wake-up button and
                // an off-duty staff goes straight to FullPowerAndOffDuty.
                case StaffDutyState.Sleeping:
                    sleepingTimer.SetActive(true);
                    workingTimer.SetActive(false);
                    restingTimer.SetActive(false);
                    wakeUpBtn.SetActive(false);
                    remainSec = TimeManager.GetRemainingTime(ssd.restFinishTime);
                    if(remainSec < 0){
                        remainSec = 0;
                        if(ssd.isOnDuty){
                            StaffBookController.ChangeStaffDutyStats(currentStaffData,StaffDutyState.WaitWakeUp,false);
                        }
                        else{
                            StaffBookController.ChangeStaffDutyStats(currentStaffData,StaffDutyState.FullPowerAndOffDuty,false);
                        }
                    }

                    timerRemainAText.gameObject.SetActive(false);
                    timerRemainBText.gameObject.SetActive(true);

                    timerRemainAText.text = TimeUtils.GetHoursMinsString(remainSec);
                    timerRemainBText.text = TimeUtils.GetHoursMinsString(remainSec);

                    normalFace = currentStaffData.sleepThumbnailPath;

                    sleepingText.text = Language.Get("STORE_SLEEPING");

                    break;

                // The wake-up button appears only for on-duty staff. After the rest time has
                // passed, only an off-duty staff is moved on here; an on-duty one stays until
                // woken.
                case StaffDutyState.WaitWakeUp:
                    sleepingTimer.SetActive(true);
                    workingTimer.SetActive(false);
                    restingTimer.SetActive(false);
                    wakeUpBtn.SetActive(ssd.isOnDuty);
                    remainSec = TimeManager.GetRemainingTime(ssd.restFinishTime);

                    if(remainSec < 0){
                        remainSec = 0;
                        if(!ssd.isOnDuty){
                            StaffBookController.ChangeStaffDutyStats(currentStaffData,StaffDutyState.FullPowerAndOffDuty,false);
                        }
                    }

                    timerRemainAText.gameObject.SetActive(true);
                    timerRemainBText.gameObject.SetActive(false);

                    timerRemainAText.text = TimeUtils.GetHoursMinsString(remainSec);
                    timerRemainBText.text = TimeUtils.GetHoursMinsString(remainSec);

                    normalFace = currentStaffData.normalThumbnailPath;
                    sleepingText.text = string.Empty;

                    break;

                case StaffDutyState.FullPowerAndOffDuty:
                    sleepingTimer.SetActive(false);
                    workingTimer.SetActive(false);
                    restingTimer.SetActive(true);
                    wakeUpBtn.SetActive(false);
                    normalFace = currentStaffData.normalThumbnailPath;
                    break;

            }

            // normalFace holds a Resources path chosen per state: Sleeping uses the sleep
            // thumbnail, the other listed states the normal one.
            staffIcon.material.mainTexture = Resources.Load(normalFace) as Texture;

        }

        else{
            // Unhired staff: the sleeping-timer frame is shown with empty time text and the normal
            // face.
            normalFace = currentStaffData.normalThumbnailPath;

            timerRemainAText.gameObject.SetActive(true);
            timerRemainBText.gameObject.SetActive(false);

            timerRemainAText.text = string.Empty;
            timerRemainBText.text = string.Empty;

            sleepingTimer.SetActive(true);
            workingTimer.SetActive(false);
            restingTimer.SetActive(false);
            wakeUpBtn.SetActive(false);
            sleepingText.text = string.Empty;
        }

        staffIcon.material.mainTexture = Resources.Load(normalFace) as Texture;

    }


    /// <summary>
    /// Training is offered only to hired staff below the last level; the currency icon and price
    /// come from the current level's entry. Example: with 3 levels, saved level 1 shows
    /// staffLvData[1].upgradePrice, and saved level 2 hides the button.
    /// </summary>
    void checkTrain(){
        trainBtn.SetActive(ssd != null);
        if(ssd != null){
            if(ssd.currentLv < currentStaffData.staffLvData.Length - 1){

                trainBtn.SetActive(true);

                if(currentStaffData.staffLvData[ssd.currentLv].currencyType == CurrencyType.BasicCoin){
                    trainByCoinIcon.SetActive(true);
                    trainByPCoinIcon.SetActive(false);
                }
                else if(currentStaffData.staffLvData[ssd.currentLv].currencyType == CurrencyType.PremiumCoin){
                    trainByCoinIcon.SetActive(false);
                    trainByPCoinIcon.SetActive(true);
                }
                trainPriceText.text = currentStaffData.staffLvData[ssd.currentLv].upgradePrice.ToString();
            }
            else{
                trainBtn.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Decides whether the refill button shows and at what price; it is hidden for unhired staff
    /// and in the FullPowerAndOffDuty and WaitWakeUp states.
    /// </summary>
    void checkRecover(){
        refillPowerBtn.SetActive(ssd != null);

        if(ssd != null){
            if(ssd.staffDutyState != StaffDutyState.FullPowerAndOffDuty){

                // remainValue is the price StaffBookController quotes now, and refillToPowerPrice
                // is a threshold below which the button hides. Example: a BasicCoin recoverPrice
                // of 100 gives a threshold of 20 by integer division, so a quote of 15 hides the
                // button; a PremiumCoin staff uses a fixed threshold of 5.
                int remainValue = StaffBookController.RecoverPrice(currentStaffData);
                int refillToPowerPrice =  0;

                if(currentStaffData.recoverCurrenyType == CurrencyType.BasicCoin){
                    refillToPowerPrice = currentStaffData.recoverPrice / 5;
                }
                else if(currentStaffData.recoverCurrenyType == CurrencyType.PremiumCoin){
                    refillToPowerPrice = 5;
                }

                if(ssd.staffDutyState == StaffDutyState.Sleeping || ssd.staffDutyState == StaffDutyState.Resting){
                    refillToPowerPrice = 0;
                }


                if(ssd.staffDutyState != StaffDutyState.WaitWakeUp){
                    // Sleeping always shows the button whatever the quote; Working shows it only
                    // when the quote reaches the threshold, and Resting, with its threshold of
                    // zero, whenever the quote is not negative.
                    if(remainValue < refillToPowerPrice && ssd.staffDutyState != StaffDutyState.Sleeping){
                        refillPowerBtn.SetActive(false);
                    }
                    else{
                        refillPowerBtn.SetActive(true);
                        refillPriceText.text = remainValue.ToString();

                        if(currentStaffData.recoverCurrenyType == CurrencyType.BasicCoin){
                            recoverByCoinIcon.SetActive(true);
                            recoverByPCoinIcon.SetActive(false);
                        }
                        else if(currentStaffData.recoverCurrenyType == CurrencyType.PremiumCoin){
                            recoverByCoinIcon.SetActive(false);
                            recoverByPCoinIcon.SetActive(true);
                        }
                    }
                }
                else{
                    refillPowerBtn.SetActive(false);
                }

            }
            else{
                refillPowerBtn.SetActive(false);
            }
        }
        else{
            refillPowerBtn.SetActive(false);
        }
    }

    /// <summary>
    /// Only unhired staff see the hire button, priced from hirePrice in the staff's own currency.
    /// </summary>
    void checkHire(){
        if(ssd == null){
            hireBtn.SetActive(true);

            if(currentStaffData.currencyType == CurrencyType.BasicCoin){
                hireByCoinIcon.SetActive(true);
                hireByPCoinIcon.SetActive(false);
            }
            else if(currentStaffData.currencyType == CurrencyType.PremiumCoin){
                hireByCoinIcon.SetActive(false);
                hireByPCoinIcon.SetActive(true);
            }

            hirePriceText.text = currentStaffData.hirePrice.ToString();
        }
        else{
            hireBtn.SetActive(false);
        }
    }



    /// <summary>
    /// Passes the current and next level values of one stat to its bar, adding false when no
    /// next-level preview should show; when both indexes are equal the two values match. The other
    /// three bar methods follow the same pattern.
    /// </summary>
    void updateSpeedBar(bool displayNextLevel){
        if(displayNextLevel){
            speedBar.initBar(currentStaffData.staffLvData[currentStaffLv].speed,currentStaffData.staffLvData[nextStaffLv].speed);
        }
        else{
            speedBar.initBar(currentStaffData.staffLvData[currentStaffLv].speed,currentStaffData.staffLvData[nextStaffLv].speed,false);
        }
    }

    void updateTipsBar(bool displayNextLevel){
        if(displayNextLevel){
            tipsBar.initBar(currentStaffData.staffLvData[currentStaffLv].bonusTips,currentStaffData.staffLvData[nextStaffLv].bonusTips);
        }
        else{
            tipsBar.initBar(currentStaffData.staffLvData[currentStaffLv].bonusTips,currentStaffData.staffLvData[nextStaffLv].bonusTips,false);
        }
    }
    void updateHappyBar(bool displayNextLevel){
        if(displayNextLevel){
            happinessBar.initBar(currentStaffData.staffLvData[currentStaffLv].bonusHappiness,currentStaffData.staffLvData[nextStaffLv].bonusHappiness);
        }
        else{
            happinessBar.initBar(currentStaffData.staffLvData[currentStaffLv].bonusHappiness,currentStaffData.staffLvData[nextStaffLv].bonusHappiness,false);
        }
    }

    /// <summary>
    /// Health also sets the length of a work shift in restUpdate: base working time plus health
    /// times workSecPerHealth.
    /// </summary>
    void updateHealthBar(bool displayNextLevel){
        if(displayNextLevel){
            healthBar.initBar(currentStaffData.staffLvData[currentStaffLv].health,currentStaffData.staffLvData[nextStaffLv].health);
        }
        else{
            healthBar.initBar(currentStaffData.staffLvData[currentStaffLv].health,currentStaffData.staffLvData[nextStaffLv].health,false);
        }
    }

    /// <summary>
    /// Each button plays its sound first; for Duty the sound plays even when the tutorial check
    /// blocks the toggle.
    /// </summary>
    public void clickedSelectionBtn(StaffSelectionBtnType ssbt){
        switch(ssbt){
            case StaffSelectionBtnType.Duty:
                AudioController.PlayOneShot(GlobalAudioElementType.Employee_Select);
                if(TutorSystem.FinishedAllTutor()){
                    switchDuty();
                }
                break;
            case StaffSelectionBtnType.Hire:
                AudioController.PlayOneShot(GlobalAudioElementType.Click);
                hireStaff();
                break;
            case StaffSelectionBtnType.Recover:
                AudioController.PlayOneShot(GlobalAudioElementType.Click);
                recoverStaff();
                break;
            case StaffSelectionBtnType.Train:
                AudioController.PlayOneShot(GlobalAudioElementType.Click);
                trainStaff();
                break;
            case StaffSelectionBtnType.WakeUp:
                AudioController.PlayOneShot(GlobalAudioElementType.Employee_WakeUp);
                 wakeupStaff();
                break;
        }

    }

    /// <summary>
    /// The action methods only pass currentStaffData to StaffBookController; none of them calls
    /// initSelection to refresh this page.
    /// </summary>
    private void switchDuty(){
       StaffBookController.ClickedDuty(currentStaffData);
    }

    private void hireStaff(){
        StaffBookController.HireStaff(currentStaffData);
    }

    private void recoverStaff(){
        StaffBookController.RecoverStaff(currentStaffData);
    }
    private void trainStaff(){
        StaffBookController.TrainStaff(currentStaffData);
    }

    private void wakeupStaff(){
        StaffBookController.WakeUpStaff(currentStaffData);
    }

    int staffBaseWorkingTime(){
        return StaffManager.staffBaseWorkingTime();
    }

    /// <summary>
    /// Shows in timerRemainAText how much work time a resting staff has built back up, or the full
    /// shift length for FullPowerAndOffDuty.
    /// </summary>
    private void restUpdate(){
        float performanceBar = 0;

        if(ssd != null){
            if(ssd.staffDutyState == StaffDutyState.Resting){
                // workSum is the full shift in seconds; recoverRate is how many work seconds one
                // second of rest restores, so the whole shift refills over recoverNeedSec.
                int workSum = staffBaseWorkingTime() + currentStaffData.staffLvData[ssd.currentLv].health * currentStaffData.workSecPerHealth;

                float recoverRate = workSum / (float)currentStaffData.recoverNeedSec;

                float remainRestSec = TimeManager.GetRemainingTime(ssd.restFinishTime);
                // Example: workSum 3600 and recoverNeedSec 1800 give a rate of 2; with
                // workRemainingTime 600 and 900 rest seconds left, remainValue is 3600 - 600 -
                // 1800 = 1200 and performanceBar is 1800.
                float remainValue = workSum - ssd.workRemainingTime - remainRestSec * recoverRate;

                performanceBar = ssd.workRemainingTime + remainValue;

                // Once the rest finish time has passed, remainRestSec is negative and the value
                // exceeds workSum; it is capped there and the rest is ended.
                if(performanceBar > workSum){
                    performanceBar = workSum;
                    StaffBookController.FinishResting(currentStaffData, false);
                }

                // SetActive is called only when the visible state actually has to change.
                if(!timerRemainAText.gameObject.activeInHierarchy){
                    timerRemainAText.gameObject.SetActive(true);
                }

                if(timerRemainBText.gameObject.activeInHierarchy){
                    timerRemainBText.gameObject.SetActive(false);
                }

                timerRemainAText.text = TimeUtils.GetHoursMinsString(performanceBar);
                timerRemainBText.text = TimeUtils.GetHoursMinsString(performanceBar);

            }
            else if(ssd.staffDutyState == StaffDutyState.FullPowerAndOffDuty){
                performanceBar = staffBaseWorkingTime() + currentStaffData.staffLvData[ssd.currentLv].health * currentStaffData.workSecPerHealth;

                if(!timerRemainAText.gameObject.activeInHierarchy){
                    timerRemainAText.gameObject.SetActive(true);
                }

                if(timerRemainBText.gameObject.activeInHierarchy){
                    timerRemainBText.gameObject.SetActive(false);
                }

                timerRemainAText.text = TimeUtils.GetHoursMinsString(performanceBar);
                timerRemainBText.text = TimeUtils.GetHoursMinsString(performanceBar);

            }

        }
    }

    /// <summary>
    /// restUpdate runs last and is the only one of the three that writes the timer text in Resting
    /// and FullPowerAndOffDuty.
    /// </summary>
    void Update () {
        checkTimer ();
        checkRecover();
        restUpdate();
    }

    /// <summary>
    /// Does nothing while this page is inactive in the hierarchy, so the block page keeps its last
    /// state.
    /// </summary>
    public void switchBlockPage(bool isOn){
        if(gameObject.activeInHierarchy){
            preparingBlockPage.SetActive(isOn);
        }
    }

}
