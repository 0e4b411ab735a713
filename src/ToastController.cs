/*
 * Queues toast messages and shows them one at a time from a single persistent instance. showToast
 * adds a message unless an equal one is already queued. Update calls createToast whenever the
 * queue is non-empty and nothing is showing. createToast builds the toast from the queue head and
 * starts destoryToast, which waits displayTime, destroys the toast and removes the head.
 * DisplayToastMsg hides or shows the current toast and sets whether later toasts start hidden,
 * while the static ShowToast calls the Android native toast instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ToastController : MonoBehaviour {

    public GameObject toastObject;
    public GameObject toastObjSlot;
    public GameObject toastTextSlot;
    public float displayTime = 5f;    
    public List<string> displayWords;
    public string currentDisplayWords;
    public Transform displayToastTran;
    public float wordWidth = 0.21f;

    private bool _isDisplaying;
    private bool _canDisplay = true;
    private int wordWrap = 60;

    public static ToastController _Instance;

    public void Awake()
    {
        // Only the first controller is kept: a later duplicate destroys its own object, so
        // _Instance and displayWords are set only on the survivor.
        if (FindObjectsOfType(typeof(ToastController)).Length > 1)
        {
            Debug.LogWarning("More than 1 Toast Controller");
            DestroyImmediate(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            _Instance = this;

            displayWords = new List<string>();
        }
    }

    // Use this for initialization
	public void Start () { 
        DisplayToastMsg(true);
	}

    //show the android toast message
    public static void ShowToast(string msg)
    {
        Prime31.EtceteraAndroid.showToast(msg, false);
    }

    //show the toast message
    public void showToast(string msg)
    {
        // A message equal to one already queued is dropped. This includes the message on screen,
        // since it stays at index 0 until it times out.
        for (int i = 0; i < displayWords.Count; i++)
        {
            if (msg == displayWords[i])
            {
                return;
            }
        }
        displayWords.Add(msg);
    }

    //create the toast message's gameobject
    public void createToast()
    {
        toastObjSlot = Instantiate(toastObject) as GameObject;
        toastObjSlot.transform.position = displayToastTran.position;
        TextMesh toastText = toastObjSlot.GetComponentInChildren<TextMesh>();
        toastTextSlot = toastText.gameObject;
        toastObjSlot.transform.parent = displayToastTran;
        // The background and its text are both reparented under displayToastTran, so destoryToast
        // must destroy each one separately.
        toastText.gameObject.transform.parent = displayToastTran;

        //set the toast text
        if(toastText!=null)
        {
            // Text wraps at wordWrap (60). The scale set next widens the background by wordWidth
            // per estimated character, up to 60, and multiplies its height by the wrapped line
            // count.
            toastText.text = LocalizedTextUtils.WordWrap(displayWords[0], wordWrap);
        }

        //set the toast position
        toastObjSlot.transform.localScale = new Vector3(
			wordWidth * ((int)Mathf.Round(displayWords[0].Length / LocalizedTextUtils.GetWordWrapSpacing()) > wordWrap ? wordWrap : (int)Mathf.Round(displayWords[0].Length / LocalizedTextUtils.GetWordWrapSpacing())), 
			toastObjSlot.transform.localScale.y*LocalizedTextUtils.GetWordWrapLine(displayWords[0], wordWrap), 
			toastObjSlot.transform.localScale.z);

        _isDisplaying = true;

        // When display is off, the new toast is hidden at once, but it still times out and leaves
        // the queue.
        if (!_canDisplay)
        {
            DisplayToastMsg(false);
        }

        //destory the toas message after displayTime
        StartCoroutine("destoryToast", displayTime);
    }

    //destory toast object
    public IEnumerator destoryToast(float displayTime)
    {
        yield return new WaitForSeconds(displayTime);
        if(toastObjSlot!=null)
        {
            DestroyImmediate(toastObjSlot);
        }
        if(toastTextSlot!=null)
        {
            DestroyImmediate(toastTextSlot);
        }
        // The head is removed here rather than in createToast; since _isDisplaying stays true
        // until this point, Update won't start another toast while this one is shown.
        displayWords.RemoveAt(0);
        _isDisplaying = false;
    }
	
	// Update is called once per frame
	public void Update () {
        if (displayWords.Count > 0)
        {
            if (!_isDisplaying)
            {
                createToast();
            }
        }
	}


    public static void DisplayToastMsg(bool isDisplay)
    {
        // Static, so it works only after Awake has set _Instance.
        _Instance._canDisplay = isDisplay;
        if (_Instance.toastObjSlot != null)
        {
            _Instance.toastObjSlot.SetActive(isDisplay);
        }
        if (_Instance.toastTextSlot != null)
        {
            _Instance.toastTextSlot.SetActive(isDisplay);
        }
    }
}
