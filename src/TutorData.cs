/*
 * Tutorial step data whose localized message comes from key TUTORIAL_ plus the step number in the
 * Tutorial table.
 */
using UnityEngine;

public class TutorData
{
    public int tutorStep;
    public string tutorName;
    public string tutorMsg;

    public string localizedMsg
    {
        get
        {
            return Language.Get("TUTORIAL_"+ tutorStep.ToString(), "Tutorial");
        }
    }
}
