using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour
{	
	public bool debug;
	/// <summary>
	/// Replace with the real game IDs before release; Awake passes them to Advertisement.Initialize
	/// unchanged.
	/// </summary>
	public string Android_Id = "YOUR_ANDROID_GAME_ID";
	public string iOS_Id	 = "YOUR_IOS_GAME_ID";
	public bool testMode     = true;
	
	void Awake ()
	{
		// Only Android and iPhone players initialize, so on other platforms ShowAd and
		// ShowRewardedAd find nothing ready and do nothing.
		if(Advertisement.isSupported)
		{
			// init android
			if(Application.platform == RuntimePlatform.Android)
			{
				if(!Advertisement.isInitialized)
				{
					Advertisement.Initialize(Android_Id, testMode);
				}
			}
			else
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				if(!Advertisement.isInitialized)
				{
					Advertisement.Initialize(iOS_Id, testMode);
				}
			}
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		restart();
	}
	
	/*
	 * cancel pending rewarded callback
	 * */
	public void restart ()
	{
		// cancel onHide callback
		CancelInvoke("onHideRewardedWin");
	}
	
	
	
	// Update is called once per frame
	void Update ()
	{
		if(Advertisement.IsReady()){
			
		}
		if(Advertisement.IsReady("rewardedVideo")){
			
		}
	}
	
	/*
	 * Show ad 
	 * */
	public void ShowAd ()
	{
		// check if ads is ready or not
		if(Advertisement.IsReady())
		{
			// ready , 
			Advertisement.Show();
			
			// count completed ads
			int c = PlayerPrefs.GetInt("completedAds");
			PlayerPrefs.SetInt("completedAds",c+1);
			PlayerPrefs.Save();
		}
	}
	
	/*
	 * Show rewarded ad
	 * 
	 * **/
	public void ShowRewardedAd()
	{
		if (Advertisement.IsReady("rewardedVideo"))
		{
			// The reward runs only from this callback and only on Finished, so skipped or failed
			// views never grant it.
			ShowOptions options = new ShowOptions { resultCallback = HandleShowResult };
			Advertisement.Show("rewardedVideo", options);
		}
	}
	
	private void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
		case ShowResult.Finished:
			RewardedAdsWin();
			break;
		case ShowResult.Skipped:
			Debug.Log("The ad was skipped before reaching the end.");
			break;
		case ShowResult.Failed:
			Debug.LogError("The ad failed to be shown.");
			break;
		}
	}
	
	private void RewardedAdsWin ()
	{
		Debug.Log("The ad was successfully shown.");
		
		// stop pending invoke before scheduling a new one
		CancelInvoke("onHideRewardedWin");
		
		// call onHideRewardedWin after 3 seconds
		Invoke("onHideRewardedWin",3);
		
		// count completed rewarded ads
		int c = PlayerPrefs.GetInt("completedRewardedAds");
		PlayerPrefs.SetInt("completedRewardedAds",c+1);
		PlayerPrefs.Save();
	}
	
	
	
	private void onHideRewardedWin ()
	{
		
	}
	
	void OnGUI ()
	{
		// debug
		if(debug)
		{
			GUI.Label(new Rect(20,20,100,100),"ads ready : "+Advertisement.IsReady().ToString());
		}
	}
}
