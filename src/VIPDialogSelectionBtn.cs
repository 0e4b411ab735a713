/*
 * One VIP selection button; when touched it sends the vipName that updateVIPBtn gave it to
 * VIPDialogController.clickedSelectionBtn.
 */
using UnityEngine;

public class VIPDialogSelectionBtn : GUI3D_Button
{
    public VIPDialogController vipDialogController;
    public string vipName;
    public Renderer btnIcon;
    public GameObject lockIcon;

    // Use this for initialization
    void Awake()
    {
        scaleOffsetMultifier = Vector3.one;
    }

    void FingerBegin(FingerTouch fingerTouch)
    {
        ClickButton();
    }

    void ClickButton()
    {
        vipDialogController.clickedSelectionBtn(vipName);
    }
}
