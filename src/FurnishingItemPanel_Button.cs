/*
 * Turns a finger touch on this 3D button into a click sound and a static OnButtonClicked event
 * carrying the button's type; nothing is raised when no handler has subscribed.
 */
using System;
using UnityEngine;

public class FurnishingItemPanel_Button : GUI3D_Button {
    public FurishingItemPanel_ButtonType furishingItemPanel_BtnType;

    public static event Action<FurishingItemPanel_ButtonType> OnButtonClicked;
    private void FingerBegin (FingerTouch fingerTouch) {
        ClickButton ();
    }
    private void ClickButton () {
        AudioController.PlayOneShot (GlobalAudioElementType.Click);
        if (OnButtonClicked != null) {
            OnButtonClicked (furishingItemPanel_BtnType);
        }
    }
}
