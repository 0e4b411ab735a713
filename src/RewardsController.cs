using UnityEngine;

public class RewardsController : MonoBehaviour
{
    public PurchaseBtn offerwallButton;  
    public PurchaseBtn videoRewardButton;

    /// <summary>
    /// Runs once, and only with reward videos, no offerwall event and both buttons assigned.
    /// </summary>
    void Start()
    {
        // This section is for adjusting the location of buttons related to ads and rewards. The idea is to make offerwall and video reward buttons
        // at the same height.
        if (!MunerisController.HasOfferwallEvent() && MunerisController.HasRewardVideo() && offerwallButton != null && videoRewardButton != null)
        {
            Vector3 owPos = offerwallButton.transform.localPosition;
            Vector3 videoPos = videoRewardButton.transform.localPosition;
            // Both buttons meet at their mean height, e.g. y 100 and 40 give 70; x and z stay.
            float middleY = (owPos.y + videoPos.y) / 2;
            offerwallButton.transform.localPosition = new Vector3(owPos.x, middleY, owPos.z);
            videoRewardButton.transform.localPosition = new Vector3(videoPos.x, middleY, videoPos.z);
        }
    }
}
