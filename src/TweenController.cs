using UnityEngine;
using System.Collections;
using System.Collections.Generic;


//holds tweening data of target object (target to move, backgroudBlocker, etc)
[System.Serializable]
public class TweenElement
{
    public Vector3 displayPosition = new Vector3(); //the position where the gui should be when it is displayed
    public Vector3 hidePosition = new Vector3(); //the position where the gui should be when it is hidden
    public Vector3 scaleOrgSize = new Vector3(); //the original scale where the gui should be when it is displayed
    public Vector3 scaleMinSize = new Vector3(); //the minimum scale where the gui should be when it is hidden

    public GameObject mainObject; //the gui's main parent
    public GameObject backgroundBlocker; //the background blocker that will block finger touches from going through the gui.
    public TweenType tweenType;
    public float transitionTime; //the amount in seconds for the tween activation to spread over
}

public class TweenController : MonoBehaviour
{
    public GameObject mainObject;

    //controls the deletion of tweencontroller objects 
    //Key will be the go.name of the tweened object and the value the
    //TweenControllers to be deleted after the tween completes.
    public static Dictionary<string, List<TweenController>> GlobalControlTable;
   

    /// <summary>
    /// Each tween gets its own throwaway GameObject that receives the iTween completion callback.
    /// </summary>
    public static TweenController CreateInstance()
    {
        GameObject go = new GameObject();
        return go.AddComponent<TweenController>();
    }

    public static void NoTweenMovementDispaly(TweenElement te, TweenType tt)
    {
        if (tt == TweenType.ActiveDisplay)
        {
            float blockerAlpha = 0f;

            te.mainObject.SetActive(true);

            // The blocker shows at 0.65 alpha straight away, and the blocker count goes up by one.
            blockerAlpha = .65f;
            if (te.backgroundBlocker != null)
            {
                BoxCollider bCollider = te.backgroundBlocker.GetComponent<BoxCollider>();

                // The collider is resized to block touches, which throws if the blocker has no
                // BoxCollider.
                bCollider.size = new Vector3(1, 1, 1);
                BlockerCounter.IncreaseCountBlocker();
                iTween.ColorTo(te.backgroundBlocker, iTween.Hash("a", blockerAlpha, "time", 0));
            }
        }
        else if (tt == TweenType.DeactiveDisplay)
        {
            if (te.backgroundBlocker != null)
            {
                BoxCollider bCollider = te.backgroundBlocker.GetComponent<BoxCollider>();

                bCollider.size = Vector3.zero;
                // The count goes down only with a blocker, as on show it only goes up with one.
                BlockerCounter.DecreaseCountBlocker();
            }
            te.mainObject.SetActive(false);
        }

    }

    public static void TweenMovement(TweenElement te)
    {
        // The table is created in the overload, so the check after it never finds it null.
        TweenMovement(te, te.tweenType);

        if (GlobalControlTable == null)
        {
            GlobalControlTable = new Dictionary<string, List<TweenController>>();
        }

    }

    public static void TweenMovement(TweenElement te, TweenType tt)
    {
        // MoveDisplay is the slide-in, the same tween as ActiveDisplay.
        if (tt == TweenType.MoveDisplay)
            tt = TweenType.ActiveDisplay;

        if (GlobalControlTable == null)
        {
            GlobalControlTable = new Dictionary<string, List<TweenController>>();
        }

        //add key for each go.name that doesn't exist
        if (!GlobalControlTable.ContainsKey(te.mainObject.name))
        {
            List<TweenController> emptyList = new List<TweenController>();
            GlobalControlTable.Add(te.mainObject.name, emptyList);
        }
        
        //create new TweenController instance locally
        TweenController tweenObject = CreateInstance();
        GameObject newControllerObject = tweenObject.gameObject;

        //fetch the proper key 
        List<TweenController> insertList = GlobalControlTable[te.mainObject.name];

        //insert local object into list
        insertList.Add(tweenObject);

        //save back to global tween controller
        GlobalControlTable[te.mainObject.name] = insertList;

        Vector3 toPosition = Vector3.zero;
    	float blockerAlpha = 0f;
        Vector3 scaleSize = Vector3.zero;
        Hashtable moveHashtable = new Hashtable();
		Hashtable scaleHashtable = new Hashtable();
        iTween.EaseType easeType = iTween.EaseType.linear;

        if (tt == TweenType.ActiveDisplay)
        {
            if (te.backgroundBlocker != null)
            {
                BoxCollider bCollider = te.backgroundBlocker.GetComponent<BoxCollider>();

                bCollider.size = new Vector3(1, 1, 1);
                // The blocker snaps to clear and then fades up to 0.65 over transitionTime below.
                iTween.ColorTo(te.backgroundBlocker, iTween.Hash("a", 0, "time", 0));
            }

            blockerAlpha = .65f;
            toPosition = te.displayPosition;
            easeType = iTween.EaseType.easeOutExpo;
        }
        else if (tt == TweenType.MoveHide)
        {
            blockerAlpha = 0f;
            toPosition = te.hidePosition;

            if (te.backgroundBlocker != null)
            {
                BoxCollider bCollider = te.backgroundBlocker.GetComponent<BoxCollider>();

                // The collider is removed at the start of the hide, so touches pass through while
                // the panel slides out.
                bCollider.size = Vector3.zero;
            }
            easeType = iTween.EaseType.easeOutExpo;
        }
        else if (tt == TweenType.ScaleDisplay)
        {
            if (te.backgroundBlocker != null)
            {
                iTween.ColorTo(te.backgroundBlocker, iTween.Hash("a", 0, "time", 0));
                // The elastic ease is only set when a blocker exists; without one the scale-in
                // stays linear.
                easeType = iTween.EaseType.elastic;
            }

            blockerAlpha = .65f;

            // Shrinks panels on screens narrower than 3:2, never enlarges them. On 1024x768 the
            // ratio is 1.333/1.5, about 0.889.
            float ratio = ((float)Screen.width / Screen.height) / (1.5f);
            if (ratio > 1) ratio = 1f;

            // Scale-in always starts from scaleMinSize. z is not scaled by the ratio.
            te.mainObject.transform.localScale = new Vector3(te.scaleMinSize.x, te.scaleMinSize.y, te.scaleMinSize.z);
            scaleSize = new Vector3(te.scaleOrgSize.x *ratio, te.scaleOrgSize.y*ratio, te.scaleOrgSize.z);
        }
        else if (tt == TweenType.ScaleHide)
        {
            blockerAlpha = 0f;
            scaleSize = te.scaleMinSize;
            easeType = iTween.EaseType.easeInCubic;
        }

        // Show tweens turn the object on first so that iTween can act on it.
        if ((tt == TweenType.ActiveDisplay && !te.mainObject.activeInHierarchy) ||
            (tt == TweenType.ScaleDisplay && !te.mainObject.activeInHierarchy))
        {
            te.mainObject.SetActive(true);
        }

        //only move if we are doing a move tween
        if ((tt == TweenType.MoveHide) || (tt == TweenType.ActiveDisplay))
        {
            // The move uses only x and y in local space, so z stays as it is.
            moveHashtable = iTween.Hash("x", toPosition.x, "y", toPosition.y, "islocal", true, "time", te.transitionTime, "easetype", easeType);
            moveHashtable["oncompletetarget"] = newControllerObject;
			// iTween calls the named method on the temporary controller and passes the panel as
			// the argument.
			moveHashtable["oncompleteparams"] = te.mainObject; //Passes the main object through the param since we destroy the temporary TweenController (gameObject) after the tweening is complete

            if (tt == TweenType.MoveHide)
            {
                moveHashtable["oncomplete"] = "onTweenControllerMoveComplete_hide"; //this will tell the TweenController which method to call
            }
            else
            {
                moveHashtable["oncomplete"] = "onTweenControllerMoveComplete";
            }
        Debug.Log("SetParams for (target)tweenObject.go:" + newControllerObject.name + "|| te.go:" + te.mainObject.name);

        }
        //only scale in or out if we are doing a scale tween
        else if (tt == TweenType.ScaleHide || tt == TweenType.ScaleDisplay)
        {
            scaleHashtable = iTween.Hash("x", scaleSize.x, "y", scaleSize.y, "z", scaleSize.z, "islocal", true, "time", te.transitionTime, "easetype", easeType);
            scaleHashtable["oncompletetarget"] = newControllerObject; //this will tell the TweenController to be called

			scaleHashtable["oncompleteparams"] = te.mainObject;    //Passes the main object through the param since we destroy the temporary TweenController (gameObject) after the tweening is complete            

            if (tt == TweenType.ScaleHide)
            {
                scaleHashtable["oncomplete"] = "onTweenControllerScaleComplete_hide"; //this will tell the TweenController which method to call
            }
            else
            {
                // Scale-in shares the move completion handler, which leaves the object active.
                scaleHashtable["oncomplete"] = "onTweenControllerMoveComplete";
            }
			Debug.Log("SetParams for (target)tweenObject.go:" + newControllerObject.name + "|| (params)te.go:" + te.mainObject.name);
        }
		else
		{
			Debug.Log("ERROR: This shouldn't happen. GO.name:" + newControllerObject.name);
		}

        // Stops running tweens on the panel so a new show or hide replaces the old one.
        iTween.Stop(te.mainObject);
        if ((tt == TweenType.ActiveDisplay) || (tt == TweenType.MoveHide))
        {
            iTween.MoveTo(te.mainObject, moveHashtable);
        }
        else if ((tt == TweenType.ScaleHide) || (tt == TweenType.ScaleDisplay))
        {
            iTween.ScaleTo(te.mainObject, scaleHashtable);
        }

        //Fade in or out the background blocker
        if (te.backgroundBlocker != null)
        {
            iTween.Stop(te.backgroundBlocker);
            iTween.ColorTo(te.backgroundBlocker, iTween.Hash("a", blockerAlpha, "time", te.transitionTime, "easetype", iTween.EaseType.linear));
        }
    }

    public void onTweenControllerMoveComplete(GameObject go)
    {
        // Checks that the temporary controller has not already been destroyed by an earlier
        // completion for the same name.
        if (gameObject)
        {
            if (go != null)
            {
				Debug.Log("Destroy object" + gameObject.name + " - Param GO:" + go.name);

                //----Delete All Matching TweenControllers
                DeleteAllTweenControllers(go.name);
            }
            Destroy(gameObject);
        }
    }

    public void onTweenControllerMoveComplete_hide(GameObject go)
    {
        if (gameObject)
        {

            if (go != null)
            {
                Debug.Log("Destroy object" + gameObject.name + " - Param GO:" + go.name);

                //----Delete All Matching TweenControllers
                DeleteAllTweenControllers(go.name);
                // Hide tweens turn the panel off only once the movement has finished.
                go.SetActive(false);
            }
            Destroy(gameObject);
        }

    }

    public void onTweenControllerScaleComplete_hide(GameObject go)
    {
        if (gameObject)
        {

            if (go != null)
            {
                Debug.Log("Destroy object" + gameObject.name + " - Param GO:" + go.name);

                //----Delete All Matching TweenControllers
                DeleteAllTweenControllers(go.name); 
                go.SetActive(false);
            }
            Destroy(gameObject);
        }

    }

    void DeleteAllTweenControllers(string key)
    {
        if (GlobalControlTable.ContainsKey(key))
        {
            List<TweenController> deleteList = GlobalControlTable[key];
            // Destroy is deferred to frame end, so later callbacks in this frame still find these
            // objects.
            foreach (TweenController controller in deleteList)
            {
                if (controller.gameObject != null)
                {
                    Destroy(controller.gameObject);
                }
            }

            //remove key from dictionary
            GlobalControlTable.Remove(key);
        }
    }    

}
