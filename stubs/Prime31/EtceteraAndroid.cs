// Stand-in for the Prime31 Etcetera plug-in for Android: native alerts, the review prompt, toasts and the photo gallery.
// An opened alert stays open until AnswerAlert presses one of its buttons.
using System;
using System.IO;
using UnityEngine;

namespace Prime31
{
	public static class EtceteraAndroid
	{
		/// <summary>The three answers of the review prompt, in the order of the manager's events.</summary>
		public static readonly string[] ReviewButtons = { "Rate", "Later", "Never" };
		const string ReviewDoneKey = "EtceteraAndroid.reviewDone";

		static string _Title, _Message;
		static string[] _Buttons;
		static bool _IsReview, _VendorStore;

		/// <summary>"title | message | [button1] [button2]" of the open alert, or null when none is open.</summary>
		public static string CurrentAlert
		{
			get { return _Buttons == null ? null : _Title + " | " + _Message + " | [" + string.Join("] [", _Buttons) + "]"; }
		}

		public static void showAlert(string title, string message, string positiveButton, string negativeButton)
		{
			Open(title, message, false, string.IsNullOrEmpty(negativeButton) ? new[] { positiveButton } : new[] { positiveButton, negativeButton });
		}

		/// <summary>
		/// After "Rate" or "Never" the prompt is not shown again until resetAskForReview.
		/// </summary>
		public static void askForReviewNow(string title, string message, bool vendorStore)
		{
			if (PlayerPrefs.GetString(ReviewDoneKey) == "1")
			{
				Debug.Log("Review prompt already answered");
				return;
			}
			_VendorStore = vendorStore;
			Open(title, message, true, ReviewButtons);
		}

		public static void resetAskForReview()
		{
			PlayerPrefs.SetString(ReviewDoneKey, "");
			if (_IsReview)
				_Buttons = null;
		}

		public static void showToast(string text, bool useShortDuration)
		{
			Debug.Log("TOAST: " + text);
		}

		/// <summary>
		/// Copies the image into the "Gallery" folder of the persistent data path.
		/// </summary>
		public static bool saveImageToGallery(string path, string title)
		{
			try
			{
				string dir = Path.Combine(Application.persistentDataPath, "Gallery");
				Directory.CreateDirectory(dir);
				string dest = Path.Combine(dir, title + "_" + Path.GetFileName(path));
				File.Copy(path, dest, true);
				Debug.Log("Image saved to " + dest);
				return true;
			}
			catch (Exception e)
			{
				Debug.LogWarning("saveImageToGallery: " + e.Message);
				return false;
			}
		}

		/// <summary>
		/// Presses the open alert's button with this label (any case); false when there is no such button.
		/// </summary>
		public static bool AnswerAlert(string button)
		{
			int i = _Buttons == null ? -1 : Array.FindIndex(_Buttons, b => string.Equals(b, button, StringComparison.OrdinalIgnoreCase));
			if (i < 0)
				return false;
			string pressed = _Buttons[i];
			bool review = _IsReview;
			_Buttons = null;
			Debug.Log("ALERT answered: " + pressed);
			if (!review)
				EtceteraAndroidManager.RaiseAlertButtonClicked(pressed);
			else
			{
				if (i != 1)
					PlayerPrefs.SetString(ReviewDoneKey, "1");
				if (i == 0)
					Debug.Log("Opening the " + (_VendorStore ? "vendor's" : "Play") + " store page");
				EtceteraAndroidManager.RaiseReviewAnswer(i);
			}
			return true;
		}

		static void Open(string title, string message, bool review, string[] buttons)
		{
			_Title = title;
			_Message = message;
			_IsReview = review;
			_Buttons = buttons;
			Debug.Log("ALERT: " + CurrentAlert);
		}
	}
}
