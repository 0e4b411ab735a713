/*
 * Sends the first touch on the button to the bonus system; _isClicked stays set, so later touches
 * do nothing.
 */
using UnityEngine;

public class EnvironmentBonusActiveBtn : GUI3D
{
    public EnvironmentBonusSystem environmentBonusSystem;
    private bool _isClicked;
    void FingerBegin(FingerTouch fingerTouch)
    {
        ClickButton();
    }
    void ClickButton()
    {
        if(!_isClicked)
        {
            environmentBonusSystem.clickedActive();
            _isClicked = true;
        }
    }
}
