/*
 * Unity panel that shows or hides its content through TweenController, using a move, scale or
 * plain toggle. It also reports each open and close to GameController.
 */
using UnityEngine;

public class GameDialogPanel : MonoBehaviour {

    public GameDialogPanelType panelType;
    GameState _previousGameState;

    public GameObject contentContainer;

    public TweenElement tweenElement;

    public DialogInfo dialogInfo;

    public Renderer dialogBg;

    void Awake()
    {
        // Registers itself with GameController under panelType as soon as it awakes.
        GameController.RegisterManagePanel(panelType, this);
    }

    public void enable(bool isOpen)
    {
        // By default it uses no animation, just a plain activate or deactivate.
        enable(isOpen, TweeningType.Hide, true);
    }

    public void enable(bool isOpen, TweeningType tt)
    {
        enable(isOpen, tt, true);
    }

    public void enable(bool isOpen, TweeningType tt, bool isReturnGameState)
    {
        // Asking for the current state again does nothing, so the dialog is never added or removed
        // twice.
        if (isOpen == contentContainer.activeInHierarchy)
            return;

        if (tt == TweeningType.Move)
            TweenController.TweenMovement(tweenElement, isOpen ? TweenType.MoveDisplay : TweenType.MoveHide);
        else if (tt == TweeningType.Scale)
            TweenController.TweenMovement(tweenElement, isOpen ? TweenType.ScaleDisplay : TweenType.ScaleHide);
        else if (tt == TweeningType.Hide)
            TweenController.NoTweenMovementDispaly(tweenElement, isOpen ? TweenType.ActiveDisplay : TweenType.DeactiveDisplay);   

        if (isOpen)
            GameController.AddDialog(gameObject);
        else
        {
            GameController.DeductDialog(gameObject);
            // Clears the background's material when closing, if a background is assigned.
            if(dialogBg != null)
                dialogBg.material = null;
        }
    }

    public void removeListener()
    {
        // Drops both callbacks so that earlier yes/no actions do not run on the next use of this
        // dialog.
        dialogInfo.yesAction = null;
        dialogInfo.noAction = null;
    }

}
