using UnityEngine;

public class TutorIcon : MonoBehaviour {

    public int step;
    public TextMesh tutorText;
    public GameObject tutorTextBox;
    public GameObject blockBg;

    public int wordWrapLeght;

    private Vector3 _OrgScale;

    
    //tutorial message control
    private float scaleRatio = 1.2f;
    private float scaleTime = 0.5f;
    private iTween.LoopType loopType = iTween.LoopType.pingPong;
    private iTween.EaseType easeType = iTween.EaseType.linear;
	// Use this for initialization
	void Start () {
        // The base scale is saved before the pulse starts, so later pulses keep the same base.
        _OrgScale = gameObject.transform.localScale;
        activeTutorMsg();
	}
    /// <summary>
    /// Shows the tutor msg if needed
    /// </summary>
    public void activeTutorMsg()
    {
        // Steps that are already finished hide the icon, its text box and its blocker.
        if (!TutorSystem.CheckTutorFinish(step))
        {
            gameObject.SetActive(true);
            scaleIcon();
            if (tutorText != null && tutorTextBox != null)
            {
                tutorTextBox.SetActive(true);
                tutorText.text = LocalizedTextUtils.WordWrap(TutorSystem.GetTutorSentencese(step), wordWrapLeght);
            }
            // Polls once per second until the step is finished, then hides the icon once more.
            InvokeRepeating("checkingTutorAcitve", 1, 1);
        }
        else
        {
            gameObject.SetActive(false);
            if (tutorTextBox != null)
            {
                tutorTextBox.SetActive(false);
            }
            if (blockBg != null)
            {
                blockBg.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Checking whether the tutor need to close or not.
    /// when the tutor need to close then deactivate the tutor message
    /// call per second			
    /// </summary>
    private void checkingTutorAcitve()
    {
        if (TutorSystem.CheckTutorFinish(step))
        {
            // Stops the poll before calling activeTutorMsg, which hides the icon because the step
            // is done.
            CancelInvoke("checkingTutorAcitve");

            //check whether to deactivate
            activeTutorMsg();
        }
    }


    /// <summary>
    /// Scale the tutor icon
    /// </summary>
    public void scaleIcon()
    {
        // Only x and y scale pulse, ping-pong between the base scale and 1.2 times it every 0.5
        // seconds.
        iTween.ScaleTo(gameObject, iTween.Hash("x", _OrgScale.x * scaleRatio, "y", _OrgScale.y * scaleRatio, "time", scaleTime, "looptype", loopType, "easetype", easeType));
    }
}
