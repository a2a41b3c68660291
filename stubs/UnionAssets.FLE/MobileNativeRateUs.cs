// Stand-in for the native rate dialog plug-in (UnionAssets.FLE), which can't be had here (not its
// code): Start() prints the dialog, the host hands in the player's answer, OnComplete gets it, and
// RATED opens the store URL set by SetAndroidAppUrl.
using System;
using UnityEngine;

namespace UnionAssets.FLE
{
	public enum MNDialogResult { RATED, REMIND, DECLINED }

	public class MobileNativeRateUs
	{
		// The dialog on screen, waiting for the player's answer.
		public static MobileNativeRateUs shown;
		public event Action<MNDialogResult> OnComplete;
		string title, message, url;

		public MobileNativeRateUs (string title, string message)
		{
			this.title = title;
			this.message = message;
		}

		public void SetAndroidAppUrl (string url)
		{
			this.url = url;
		}

		public void Start ()
		{
			Console.WriteLine("show dialog \"" + title + "\" \"" + message + "\" RATED | REMIND | DECLINED");
			shown = this;
		}

		public void Answer (MNDialogResult result)
		{
			shown = null;
			if(result == MNDialogResult.RATED)
				Application.OpenURL(url);
			OnComplete?.Invoke(result);
		}
	}
}
