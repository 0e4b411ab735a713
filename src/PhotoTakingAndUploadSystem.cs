/*
 * Captures the game screen as a JPG, shows it in a dialog, and can save the capture to the Android
 * gallery. takePhoto hides the panels and writes the capture. ReadPhoto then waits for the file,
 * loads it into DialogDisplay's texture, and showPhotoDialog scales the display and opens the
 * panel. clickedBtn is the single entry point for the photo-mode buttons. LateUpdate maps Escape
 * onto the same button actions. The free-camera state recorded when the shot is taken is restored
 * when the dialog closes. Login and upload callbacks only act while their own flag is set, and
 * each one clears that flag.
 */
using System;
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using Prime31;

public class PhotoTakingAndUploadSystem : MonoBehaviour {
	
	/// <summary>
	/// Raised only after a successful gallery save, before the confirmation dialog is shown.
	/// </summary>
	public static event Action OnFinishSavePhoto;
	
	private static PhotoTakingAndUploadSystem _Instance;
		
	/// <summary>
	/// Each callback acts only while its flag is set and then clears it, so a repeated callback
	/// does nothing.
	/// </summary>
	private bool _isRetryingLogin;
	private bool _isPostingImage;
	
	public Renderer DialogDisplay;

    public Vector3 displayPicScale;

	private string picFrontName = "Pet_Cafe_";
	
	private byte[] _textureBytes;
	
	private JPGEncoder _jpgEncoder;

	private string currentSaveDataName;

	private bool _isFreeCamPanelActiveBeforePhotoShot;
	
	void Awake()
	{
		// Keeps the first instance in the scene and destroys any extra one before it can overwrite
		// _Instance.
		if(FindObjectsOfType(typeof(PhotoTakingAndUploadSystem)).Length > 1)
		{
			Debug.LogError("More than 1 PhotoTakingAndUploadSystem?");
			DestroyImmediate(gameObject);
			return;
		}
		_Instance = this;
        // Remembers the inspector scale, so showPhotoDialog always scales from this base and not
        // from an earlier result.
        displayPicScale = DialogDisplay.gameObject.transform.localScale;
    }
	
	public static PhotoTakingAndUploadSystem GetInstance()
	{
		return _Instance;
	}
	
	void Start () 
	{
		// Starts the display with a screen-sized texture. Each shot replaces it in ReadPhoto.
		DialogDisplay.material.mainTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		addListener();
	}
	
	private void addListener()
	{
		
	}
	
	private void removeListener()
	{
		
	}
	
	void OnDestroy()
	{
		removeListener();
	}
	
	private void onSuccessedLogin()
	{
		if(_isRetryingLogin)
		{
			_isRetryingLogin = false;
		}
	}
		
	private void onFailedLogin()
	{
		if(_isRetryingLogin)
		{
			_isRetryingLogin = false;
			
			GameController.ShowManagePanel(GameDialogPanelType.MsgDialog2, Language.Get("STORE_CONNECTION_FAIL") + "!");
		}
	}
	
	private void onImagePostSucceed()
	{
		if(_isPostingImage)
		{
			postNewsFeed();
			_isPostingImage = false;
			GameController.CloseManagePanel(GameDialogPanelType.PurchaseLoadingDialog);	
			GameController.ShowManagePanel(GameDialogPanelType.MsgDialog, Language.Get("UPLOADED") + "!");
			
			MunerisController.Report("8");
		}
	}
	
	private void onImagePostFail()
	{
		if(_isPostingImage)
		{
			_isPostingImage = false;
			GameController.CloseManagePanel(GameDialogPanelType.PurchaseLoadingDialog);
			GameController.ShowManagePanel(GameDialogPanelType.MsgDialog2, Language.Get("UPLOAD_FAIL") + "!");
		}
	}
	
	private void postNewsFeed()
	{
		
	}
	
	public void takePhoto()
	{
		// Remembers whether the free-camera button was showing, so the CloseDialog button can
		// switch back to camera rotation.
		_isFreeCamPanelActiveBeforePhotoShot = NavigationPanelController.GetInstance().freeCamBtn.gameObject.activeInHierarchy;
		
		ToastController.DisplayToastMsg(false);	
		GameView.TakePhotoHidePanel(false);
		
		// Slashes, colons and spaces in the current time become dashes and underscores, so each
		// shot gets its own valid file name.
		currentSaveDataName = picFrontName + System.DateTime.Now.ToString().Replace("/", "-").Replace(":", "-").Replace(" ", "_") + ".JPG";
		Application.CaptureScreenshot(currentSaveDataName);
		
		// The file is read over later frames, because the capture does not exist as soon as it is
		// requested.
		StartCoroutine("ReadPhoto");
		FlurryController.LogEvent("Taken Photo");
	}
  

	IEnumerator ReadPhoto()
	{
		// Polls once a frame until the capture appears under the document root.
		while(!File.Exists(CrossPlatformManager.DocumentRoot() + currentSaveDataName))
		{
			yield return null;
		}
	   
		// Gives the file extra time after it first appears before it is read.
		yield return new WaitForSeconds(0.5f);	    
		OptimizationUtils.UnloadResourceAssets(260);//Hardcode Size Limit before loading texture from camera
		
		_textureBytes = ReadImage(CrossPlatformManager.DocumentRoot() + currentSaveDataName);
					
		DialogDisplay.material.mainTexture = DeserializeImage(_textureBytes);
		StartCoroutine("showPhotoDialog");
	}
	
	private byte[] ReadImage(string filePath)
	{
		//on filePath read filestream
		using (FileStream fs = new FileStream(filePath, FileMode.Open))
		{
			int len = System.Convert.ToInt32(fs.Length);
			
			//make byte array length of filestream
			byte[] bytes = new byte[len];
			
			//read filestream inside bytes[] length of filestream
			fs.Read(bytes, 0, len);
			
			return bytes;
		}
	}
	
	private Texture2D DeserializeImage(byte[] imageByteArray)
	{
		//Load image into a texture in it's original size
		Texture2D tempTex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		// LoadImage resizes the texture to the decoded image, so the screen-sized construction
		// does not limit the result.
		tempTex.LoadImage(imageByteArray);
		return tempTex;
	}
    IEnumerator showPhotoDialog()
    {
        yield return null;
        // Scales x and y by height over width. On a 1280x720 screen the ratio is 0.5625, so the
        // display shrinks to 56% of its base size.
        float ratio = (float)Screen.height / Screen.width;

        DialogDisplay.gameObject.transform.localScale =  new Vector3(displayPicScale.x * ratio, displayPicScale.y * ratio, displayPicScale.z);

        GameController.ShowManagePanel(GameDialogPanelType.TookPhotoPanel);

    }

	public void savePhoto()
	{
		// Copies the capture taken by the latest takePhoto into the gallery, with the localized
		// app title.
		bool saveResult = EtceteraAndroid.saveImageToGallery (CrossPlatformManager.DocumentRoot() + currentSaveDataName, Language.Get (CurrentPlatformSetting.appTitleID));
		if (saveResult) {
			Debug.Log("Photo SUCCESS");
			OnPhotoSaveSuccess();
		} else {
			Debug.Log("Photo FAILED");
			OnPhotoSaveFailed(string.Empty);
		}
        
		
		Debug.Log("Method SavePhoto called");
	}
	
	public void OnPhotoSaveSuccess()
	{
        if (OnFinishSavePhoto != null)
            OnFinishSavePhoto();
		       
		FlurryController.LogEvent("Save Photo To Phone");
		
        GameController.ShowManagePanel(GameDialogPanelType.MsgDialog, Language.Get("STORE_PHOTO_SAVED"));

	}
	
	public void OnPhotoSaveFailed(string dialog)
	{
		FlurryController.LogEvent("Save Photo To Phone Failed.");
		
	    GameController.ShowManagePanel(GameDialogPanelType.MsgDialog2,  Language.Get("STORE_PHOTO_NOTSAVED"));
	}
	
	public void clickedBtn(TakePhotoModeBtnType tpmbt)
	{	
		
		switch(tpmbt)
		{
			case TakePhotoModeBtnType.Close:
				AudioController.PlayOneShot(AudioType.Button);
				GameView.ClosePhotoMode();
				break;
			case TakePhotoModeBtnType.TakePhoto:
				AudioController.PlayOneShot(11);
				takePhoto();				
				break;
			case TakePhotoModeBtnType.SavePhoto:
				AudioController.PlayOneShot(AudioType.Button);
				savePhoto();
				break;
			case TakePhotoModeBtnType.CloseDialog:
				AudioController.PlayOneShot(AudioType.Button);
			    GameController.CloseManagePanel(GameDialogPanelType.TookPhotoPanel);
				// Switches the free camera back only if it was active when the shot was taken. The
				// toast and panels hidden in takePhoto are then shown again.
				if(_isFreeCamPanelActiveBeforePhotoShot)
				{
					FreeCamController.GetInstance().switchFreeModeToCamRotation();
				}
				ToastController.DisplayToastMsg(true);
				GameView.TakePhotoHidePanel(true);
				break;
			
		}
	}
	
	public bool isFreeCamPanelActiveBeforePhotoShot
	{
		get
		{
			return _isFreeCamPanelActiveBeforePhotoShot;
		}
	}
	
	private string getRandomPostMsg()
	{
		// The integer Random.Range excludes its upper bound, so the key ends in 1 or 2.
		return Language.Get("FB_" + CurrentPlatformSetting.appTitleID + "_POST_" + UnityEngine.Random.Range(1, 3), "Social");
	}
	
	#region KeyEvents
	void LateUpdate()
	{
		// Escape only acts after every tutorial is finished and while no message, notification or
		// offline-earning panel is open. It first closes the photo dialog and only otherwise
		// leaves photo mode.
		if(Input.GetKeyUp(KeyCode.Escape) && TutorSystem.FinishedAllTutor() &&
		 	!GameController.IsPanelOpened(GameDialogPanelType.MsgDialog2) && 
			!GameController.IsPanelOpened(GameDialogPanelType.MsgDialog) && 
			!GameController.IsPanelOpened(GameDialogPanelType.NotificationPanel) && 
			!GameController.IsPanelOpened(GameDialogPanelType.OfflineEarning))
		{
			if(GameController.IsPanelOpened(GameDialogPanelType.TookPhotoPanel))
			{						
				clickedBtn(TakePhotoModeBtnType.CloseDialog);
			}
			else if(GameController.IsInPhotoMode)
			{
				clickedBtn(TakePhotoModeBtnType.Close);
			}
		}
	}
	
	#endregion
}
