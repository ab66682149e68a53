// Stand-in for UnityEngine.Advertisements (Unity Ads): ready unless the host says not, and Show
// reports the result the host set (Finished by default).
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		/// <summary>Host setting: whether an ad is ready to show.</summary>
		public static bool Ready = true;
		/// <summary>Host setting: how the next shown ads end.</summary>
		public static ShowResult Result = ShowResult.Finished;
		/// <summary>The placement of every ad shown ("" for the default placement).</summary>
		public static List<string> Shown = new List<string>();

		public static void ResetStandIn()
		{
			Ready = true;
			Result = ShowResult.Finished;
			Shown = new List<string>();
		}

		public static bool IsReady(string placementId = null)
		{
			return Ready;
		}

		public static void Show(string placementId = null, ShowOptions showOptions = null)
		{
			ShowResult result = ShowResult.Failed;
			if (Ready)
			{
				Shown.Add(placementId ?? "");
				result = Result;
			}
			Debug.Log("Ads: ad " + (placementId ?? "(default)") + " " + result);
			if (showOptions != null && showOptions.resultCallback != null)
				showOptions.resultCallback(result);
		}
	}
}
