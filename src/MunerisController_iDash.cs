/*
 * Connects the game to the Muneris SDK. A persistent singleton registers a takeover callback and a
 * virtual-item callback in Awake, and static helpers report named app events through AppEvents.
 * Each show or load helper checks network reachability and the shared ShowingTakeover flag first,
 * so nothing is reported while a takeover is on screen, and a connection-failure dialog appears
 * when offline. The takeover callback raises and clears that flag and pauses music and orientation
 * changes around each takeover. The virtual-item callback acknowledges bundle messages and, after
 * a successful acknowledgment, credits consumable quantities as premium coins, or queues them in
 * RewardAsyncController when no GameController instance exists.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Muneris;
using Muneris.Appevent;
using Muneris.Takeover;
using Muneris.Messaging;
using Muneris.Virtualitem;

public class MunerisController:MonoBehaviour {

	/// <summary>
	/// Event names used both for reporting and for availability checks; onFailTakeover tests
	/// against the literal "video", which must stay equal to rewardVideo.
	/// </summary>
	public const string rewardVideo = "video";
	public const string interstitialAd = "interstitial";
	public const string offerwallEv = "offerwall";
	public const string moreapps = "moreapps";
	public const string customerSupport = "customersupport";
	public const string privacyPolicy = "privacypolicy";
	#pragma warning disable 0414
	private MunerisTakeoverCallback takeoverCallback;
	private MunerisVirtualItemCallback virtualItemCallback;
	#pragma warning restore 0414

	/// <summary>
	/// Set in onStartTakeoverRequest and cleared on dismissal, end or failure; while it is true the
	/// show and load helpers report nothing.
	/// </summary>
	public bool ShowingTakeover = false;
	public static MunerisController Instance;

	#region Init Callback
	/// <summary>
	/// Any exception is only logged, so setup can stop after creating or registering just some of
	/// the callbacks while the game keeps running.
	/// </summary>
	public void Init()
	{
		try
		{
			Debug.Log (">MUN>>>>> Setup Muneris");
			takeoverCallback = new MunerisTakeoverCallback();
			virtualItemCallback = new MunerisVirtualItemCallback ();
			Debug.Log (">MUN>>>>>: To add takeover callback");
			Callbacks.add(takeoverCallback);
			Debug.Log (">MUN>>>>>: To add virtual Item callback");
			Callbacks.add(virtualItemCallback);
			Debug.Log (">MUN>>>>>: All callbacks added");
			Debug.Log (">MUN>>>>>: finish setup muneris");
		}
		catch (Exception e)
		{
			Debug.Log(e.Message);
		}
	}

	/// <summary>
	/// Instance is assigned before Init because the callbacks and static helpers read it. The
	/// parent, when there is one, is kept across scene loads in place of this object.
	/// </summary>
	void Awake()
	{
		Instance = this;
		UnityEngine.Object objectToKeep = this;
		if(transform.parent != null)
		{
			objectToKeep = transform.parent;
		}
		DontDestroyOnLoad(objectToKeep);
		Init();
	}
	#endregion

	#region Report
	/// <summary>
	/// The event is sent as soon as it is reported, with no network, availability or
	/// ShowingTakeover check.
	/// </summary>
	public static void Report(string eventName){

		Debug.Log(">MUN>>>>>: MunerisController.Report - "+eventName);
		AppEvents.report(eventName).execute();

	}

	/// <summary>
	/// Works like Report(string) but attaches the given key/value parameters to the event.
	/// </summary>
	public static void Report(string eventName, Dictionary<string,string> @params){

		Debug.Log(">MUN>>>>>: MunerisController.Report with params- "+eventName);
		AppEvents.report(eventName).setParameters(@params).execute();

	}
	#endregion

	#region LogPPA

	/// <summary>
	/// Reports the action name exactly as Report(string) does; only the log text differs.
	/// </summary>
	public static void LogPPA(string actionName){

		Debug.Log(">MUN>>>>> ||| PPA: "+actionName);
		AppEvents.report(actionName).execute();


	}


	#endregion
	/// <summary>
	/// Unknown availability counts as available: a non-precise result returns true, and a precise
	/// result needs a count above zero, e.g. precise with count 0 returns false.
	/// </summary>
	private static bool HasEvent(string eventname)
	{
		Debug.Log(">>>>>> MunerisController: HasEvent:"+eventname);
		TakeoverAvailability avail = Takeovers.checkAvailability(eventname);
		bool isPrecise = avail.isPrecise();
		return !isPrecise || (isPrecise && avail.getAvailableCount() > 0);
	}
	public static bool HasOfferwallEvent(){
		return HasEvent(MunerisController.offerwallEv);
	}

	/// <summary>
	/// While a takeover is showing this call does nothing at all; offline it shows the localized
	/// connection-failure text with "!" appended instead of reporting.
	/// </summary>
	public static void ShowOfferwallEvent()
	{
		Debug.Log(">MUN>>>>> MunerisController: ShowOfferwallEvent");

		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
			// Instance is dereferenced here, so Awake must already have run.
			if(!Instance.ShowingTakeover)
			{
				AppEvents.report(MunerisController.offerwallEv).execute();
			}
		}
		else
		{
			GameController.ShowManagePanel(GameDialogPanelType.MsgDialog2, Language.Get("GEN_CONNECTION_FAIL")+"!");
		}
	}

	#region Customer Support - void ShowCustomerSupport()
	/// <summary>
	/// Shows the customer support.
	/// </summary>
	public static void ShowCustomerSupport()
	{
		Debug.Log(">MUN>>>>> MunerisController: ShowCustomerSupport()");
		// Uses the same reachability and ShowingTakeover guard as ShowOfferwallEvent, for the
		// customer support event.
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
			if(!Instance.ShowingTakeover)
			{
				AppEvents.report(MunerisController.customerSupport).execute();
			}
		}
		else
		{
			GameController.ShowManagePanel(GameDialogPanelType.MsgDialog2, Language.Get("GEN_CONNECTION_FAIL")+"!");
		}
	}
	#endregion

	#region Privacy Policy - void ShowPrivacyPolicy()
	/// <summary>
	/// Shows the privacy policy.
	/// </summary>
	public static void ShowPrivacyPolicy()
	{
		Debug.Log(">MUN>>>>> MunerisController: ShowPrivacyPolicy");
		// Same guard pattern, reporting the privacy policy event.
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
			if(!Instance.ShowingTakeover)
			{
				AppEvents.report(MunerisController.privacyPolicy).execute();
			}
		}
		else
		{
			GameController.ShowManagePanel(GameDialogPanelType.MsgDialog2, Language.Get("GEN_CONNECTION_FAIL")+"!");
		}
	}
	#endregion

	#region More Apps - void ShowMoreApps()
	/// <summary>
	/// Shows the more apps.
	/// </summary>
	public static void ShowMoreApps()
	{
		Debug.Log(">MUN>>>>> MunerisController: ShowMoreApps");
		// Same guard pattern, reporting the more-apps event.
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
			if(!Instance.ShowingTakeover)
			{
				AppEvents.report(MunerisController.moreapps).execute();
			}
		}
		else
		{
			GameController.ShowManagePanel(GameDialogPanelType.MsgDialog2, Language.Get("GEN_CONNECTION_FAIL")+"!");
		}
	}
	#endregion

	#region Interstitial Ad - void LoadInterstitialAd()
	/// <summary>
	/// Loads the interstitial ad.
	/// </summary>
	public static void LoadInterstitialAd()
	{
		Debug.Log(">MUN>>>>> MunerisController: LoadInterstitialAd()");
		// Same guard pattern, reporting the interstitial event.
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
			if(!Instance.ShowingTakeover)
			{
				AppEvents.report(MunerisController.interstitialAd).execute();
			}
		}
		else
		{
			GameController.ShowManagePanel(GameDialogPanelType.MsgDialog2, Language.Get("GEN_CONNECTION_FAIL")+"!");
		}
	}
	#endregion

	/// <summary>
	/// Applies HasEvent's availability rule to the reward video; it ignores network state and
	/// ShowingTakeover.
	/// </summary>
	public static bool HasRewardVideo()
	{
		return HasEvent(MunerisController.rewardVideo);
	}

	#region LoadRewardVideo - void LoadRewardVideo
	/// <summary>
	/// Loads the reward video.
	/// </summary>
	public static void LoadRewardVideo()
	{
		Debug.Log(">MUN>>>>> MunerisController: LoadRewardVideo()");
		// Same guard pattern, reporting the reward video event; call HasRewardVideo first to check
		// availability.
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
			if(!Instance.ShowingTakeover)
			{
				AppEvents.report(MunerisController.rewardVideo).execute();
			}
		}
		else
		{
			GameController.ShowManagePanel(GameDialogPanelType.MsgDialog2, Language.Get("GEN_CONNECTION_FAIL")+"!");
		}
	}
	#endregion
}

#region MunerisTakeoverCallback
/// <summary>
/// Mirrors the takeover lifecycle into MunerisController.Instance.ShowingTakeover, the default
/// music and MobileSettings.allowOrientation.
/// </summary>
public class MunerisTakeoverCallback : ICallback, ITakeoverCallback 
{
	public void onStartTakeoverRequest(TakeoverEvent takeoverEvent)
	{
		Debug.Log(">MUN>>>>> OnTakeoverRequestStart ++++++++++++->"+takeoverEvent.getEvent());
		MunerisController.Instance.ShowingTakeover = true;
		takeoverEvent.useRootViewOrActivity();
		// Orientation stays locked until onEndTakeoverRequest or onFailTakeover turns it back on.
		MobileSettings.allowOrientation = false;
	}
	public void onLoadTakeover(TakeoverEvent takeoverEvent, TakeoverResponse takeoverResponse)
	{
		Debug.Log(">MUN>>>>> OnTakeoverLoaded ++++++++++++->"+takeoverEvent.getEvent());
		// Music stops once the built-in view is shown and restarts only in onEndTakeoverRequest or
		// onFailTakeover.
		takeoverResponse.showBuiltInView ();
		AudioController.StopDefaultMusicAsync();
	}
	public void onDismissTakeover(TakeoverEvent takeoverEvent)
	{
		Debug.Log(">MUN>>>>> OnTakeoverDismiss ++++++++++++->"+takeoverEvent.getEvent());
		// Dismissal only clears the flag; music and orientation are restored in
		// onEndTakeoverRequest.
		MunerisController.Instance.ShowingTakeover = false;
	}
	public void onEndTakeoverRequest(TakeoverEvent takeoverEvent)
	{
		AudioController.PlayDefaultMusicAsync();
		MobileSettings.allowOrientation = true;
		MunerisController.Instance.ShowingTakeover = false;
		Debug.Log(">MUN>>>>> OnTakeoveRequestEnd ++++++++++++->"+takeoverEvent.getEvent());
	}
	/// <summary>
	/// Restores the same state as onEndTakeoverRequest; for the "video" event it also tells the
	/// player that no offers are left.
	/// </summary>
	public void onFailTakeover(TakeoverEvent takeoverEvent,MunerisException exception)
	{

		Debug.Log(">MUN>>>>> OnTakeoverFail ++++++++++++ ->"+takeoverEvent.getEvent());
		AudioController.PlayDefaultMusicAsync();
		MobileSettings.allowOrientation = true;
		MunerisController.Instance.ShowingTakeover = false;
		if(takeoverEvent.getEvent().Equals("video")){

			GameController.ShowManagePanel(GameDialogPanelType.MsgDialog2, Language.Get("NO_MORE_OFFERS"));

		}
		
	}
}
#endregion

#region MunerisVirtualItemCallback
/// <summary>
/// Handles virtual item bundles in two steps: acknowledge each message on receipt, then grant its
/// items only when the acknowledgment result reports success.
/// </summary>
public class MunerisVirtualItemCallback : 
ICallback,
IReceiveVirtualItemBundleMessageCallback,
ISendVirtualItemBundleAcknowledgmentCallback
{
	public void onReceiveVirtualItemBundleMessage(VirtualItemBundleMessage message)
	{
		/* ------------------------------------------------------------------------------ */
		// The code in this method demonstrates how to receive the virtual item bundle. It
		// receives the message and immediately acknowledge it.
		Debug.Log (">MUN>>>>>: onReceiveVirtualItemBundleMessage ");
		
		// Nothing is granted here; crediting waits for onSendVirtualItemBundleAcknowledgment.
		message.sendAcknowledgment ().execute();
		
		/* ------------------------------------------------------------------------------ */
	}
	
	public void onSendVirtualItemBundleAcknowledgment(VirtualItemBundleAcknowledgment acknowledgment, VirtualItemBundleAcknowledgment outboxAcknowledgment, CallbackContext callbackContext, MunerisException exception)
	{
		/* ------------------------------------------------------------------------------ */
		// The code in this method demonstrates how to tell if something happens for a
		// virtual item bundle acknowledgment. If exception is null, that means the
		// acknowledgment is sucessful and the virtual item is currently being used. Else
		// if the exception is not null, that means the acknowledgment failed for a reason
		// and the virtual item is not used.
		//
		// The first parameter of this method, acknowledgment is the acknowledgment that
		// you attempt to send. The second parameter of this method, outboxAcknowledgment 
		// is the copy of the acknowledgment that you send located at the outbox. If the 
		// acknowledgment does not contains an exception, that means that the acknowledgment 
		// is sucessful and the acknowledgment is removed from the outbox. Else if the 
		// acknowledgment contains an exception, the virtual item might be not used, or 
		// partially used, thus the acknowledgment will stays in the outbox.
		
		Debug.Log (">MUN>>>>>: Virtual acknowledgment enter.");

		// On failure a notice is shown and no item in the bundle is credited.
		if (exception == null)
		{
			VirtualItemBundleMessage message = acknowledgment.getMessage ();
			VirtualItemBundle bundle = acknowledgment.getMessage ().getVirtualItemBundle ();
			
			foreach(VirtualItemAndQuantity pair in bundle.getVirtualItemAndQuantities())
			{
				VirtualItem item = pair.getVirtualItem();
				int quantity = pair.getQuantity();
				// Only consumable items grant anything, each as its own dialog or queued entry;
				// e.g. quantity 50 adds 50 premium coins and shows "<STORE_REWARDED> 50
				// <DINER_POINTS>". Non-consumables are only logged, and other types are ignored.
				if (item.getType() == VirtualItemType.Consumable)
				{
					Debug.Log (">MUN>>>>>: You have received " + quantity + " points!");
					String rwdLanguage = Language.Get("STORE_REWARDED");
					String DinerPoints = Language.Get("DINER_POINTS");
					
					String rewardText = rwdLanguage + " " + quantity.ToString() + " " + DinerPoints;
					String messageText = message.getText();
					
					// Without a GameController instance the reward is queued, and
					// RewardAsyncController.ShowLatestReward credits it later.
					if(GameController.GetInstance() != null)
					{
						GameController.AddCoins(CurrencyType.PremiumCoin, quantity);
						GameController.ShowManagePanel(GameDialogPanelType.BonusNotice, rewardText, messageText);
					}
					else
					{
						RewardAsyncController.AddAsyncReward(quantity, rewardText, messageText);
					}
				}
				else if(item.getType() == VirtualItemType.NonConsumable)
				{
					Debug.Log (">MUN>>>>>: Item not consumable.");
				}
			}
		}
		else
		{
			GameController.ShowManagePanel(GameDialogPanelType.BonusNotice, Language.Get("STORE_TRANSFER_NO_CONNECTION"));
			
			Debug.Log (">MUN>>>>>: Exception not null.");
		}
		
		/* ------------------------------------------------------------------------------ */
	}
}
#endregion
