/*
 * Shows a Unity Ads video and passes on its outcome. ShowRewardedAd reports to AdRewards and
 * ShowRewardedAdLife to GameManager. A finished ad counts as success, a skipped one as closed, and
 * a failed or not-ready ad as failure.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager : MonoBehaviour {
	
	/// <summary>
	/// Set by whichever instance wakes last.
	/// </summary>
	public static AdManager instance;

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad (this.gameObject);
	}


	public void ShowRewardedAd()
	{
		if (Advertisement.IsReady())
		{
			var options = new ShowOptions { resultCallback = HandleShowResult };
			// A null placement uses the default one; the result arrives later through the
			// callback.
			Advertisement.Show(null, options);
		} else {
			AdRewards.instance.ADFailed ();
		}
	}

	private void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
		case ShowResult.Finished:
			AdRewards.instance.AddSuccess();
			break;
		case ShowResult.Skipped:
			AdRewards.instance.ADClosed ();
			break;
		case ShowResult.Failed:
			AdRewards.instance.ADFailed ();
			break;
		}
	}



	public void ShowRewardedAdLife()
	{
		if (Advertisement.IsReady())
		{
			var options = new ShowOptions { resultCallback = HandleShowResultLife };
			Advertisement.Show(null, options);
		} else {
			GameManager.instance.ADFailed ();
		}
	}

	private void HandleShowResultLife(ShowResult result)
	{
		switch (result)
		{
		case ShowResult.Finished:
			GameManager.instance.AddSuccess();
			break;
		case ShowResult.Skipped:
			GameManager.instance.ADClosed ();
			break;
		case ShowResult.Failed:
			GameManager.instance.ADFailed ();
			break;
		}
	}
}
