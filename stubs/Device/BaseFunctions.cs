// Stand-in for the device plugin (native functions of the phone): there is no phone here.
// The system language comes from UnityEngine.Application.systemLanguage (set by the engine
// stand-in), alerts are answered at once with their only button, a two-button dialog waits on the
// screen (a DeviceDialog object with its title, message and left and right buttons) for the user's
// tap, the network counts as available, the device has low memory when the setting
// ENGINE_LOW_RAM_DEVICE is 1, there are no local notifications, and wake lock, badge,
// backup flag and the calling delegate are accepted and do nothing. NSlog writes to stderr.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class BaseFunctions
{
	/// <summary>
	/// The languages the game tells apart; every system language other than Russian reads as English.
	/// </summary>
	public enum SystemLanguages
	{
		English,
		Russian
	}

	/// <summary>
	/// The button that closed a dialog: Left is the first button, Right the second.
	/// </summary>
	public enum DialogResult
	{
		Left,
		Right
	}

	/// <summary>
	/// Called when a phone call starts (true) or ends (false). No call ever comes here.
	/// </summary>
	public delegate void CallingDelegate(bool isCalling);

	public static SystemLanguages GetSystemLanguage()
	{
		if (UnityEngine.Application.systemLanguage.ToString() == "Russian")
		{
			return SystemLanguages.Russian;
		}
		return SystemLanguages.English;
	}

	/// <summary>
	/// Two-letter code of GetSystemLanguage: "ru" or "en".
	/// </summary>
	public static string GetSystemLanguageInString()
	{
		return (GetSystemLanguage() == SystemLanguages.Russian) ? "ru" : "en";
	}

	public static void AcquireWakeLock()
	{
	}

	public static void SetNoBackupFlagToFile(string path)
	{
	}

	/// <summary>
	/// Answers at once with its only button.
	/// </summary>
	public static void ShowAlert(string title, string message, string buttonText, Action<DialogResult> onClose)
	{
		if (onClose != null)
		{
			onClose(DialogResult.Left);
		}
	}

	/// <summary>
	/// Shows the dialog over the game; a tap on DeviceDialog/left or DeviceDialog/right closes it
	/// with that button.
	/// </summary>
	public static void ShowDialog(string title, string message, string leftButtonText, string rightButtonText, Action<DialogResult> onClose)
	{
		GameObject dialog = new GameObject("DeviceDialog");
		AddText(dialog, "title", title);
		AddText(dialog, "message", message);
		foreach (DialogResult result in new[] { DialogResult.Left, DialogResult.Right })
		{
			DialogResult answer = result;
			GameObject button = AddText(dialog, answer.ToString().ToLowerInvariant(), answer == DialogResult.Left ? leftButtonText : rightButtonText);
			button.AddComponent<Button>().onClick.AddListener(() =>
			{
				UnityEngine.Object.Destroy(dialog);
				if (onClose != null)
				{
					onClose(answer);
				}
			});
		}
	}

	private static GameObject AddText(GameObject dialog, string name, string text)
	{
		GameObject child = new GameObject(name);
		child.transform.SetParent(dialog.transform, false);
		child.AddComponent<Text>().text = text;
		return child;
	}

	public static void NSlog(string message)
	{
		Console.Error.WriteLine(message);
	}

	public static bool IsNetworkAvailable()
	{
		return true;
	}

	public static bool IsLowRAMDevice()
	{
		return Application.Setting("ENGINE_LOW_RAM_DEVICE") == "1";
	}

	public static void SetBadgeNumber(int number)
	{
	}

	public static int GetLocalNotificationCount()
	{
		return 0;
	}

	public static void ClearLocalNotifications()
	{
	}

	public static void SetCallingDelegate(CallingDelegate callingDelegate)
	{
	}

	/// <summary>
	/// A fixed build version, the same as the game's web build version.
	/// </summary>
	public static string GetBuildVersion()
	{
		return "2.4.3";
	}

	public static void OpenPageOverFacebook(string pageId)
	{
	}
}
