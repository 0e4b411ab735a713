/*
 * A touch that begins on this button reports its button type to the assigned tutorial system.
 */
using UnityEngine;

public class TutorBtn : GUI3D
{
    public TutorBtnType tutorBtnType;

    public TutorSystem tutorSystem;

    void FingerBegin(FingerTouch fingerTouch)
    {
        ClickButton();
    }

    void ClickButton()
    {
        tutorSystem.clicked(tutorBtnType);
    }
}
