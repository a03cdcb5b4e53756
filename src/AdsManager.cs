/*
 * Keeps one persistent AdsManager that decides when ads are shown. The first instance counts the
 * app session in PlayerPrefs and downloads an XML settings file. When the file arrives, it sets
 * the mode, display trigger, delay, start threshold and frequency for this session. EndOfGame or
 * RestartPressed, whichever matches the display mode, then runs DisplayAdsIfNeeded, which
 * schedules ShowAd. adsDelayedFlag, exposed by ShouldWaitForAds, stays set until 0.5 s after the
 * ad is shown.
 */
using UnityEngine;
using UnityEngine.UI; 
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class AdsManager : MonoBehaviour {

	public static AdsManager instance;

	public enum AdsMode{
		TimeBased,
		GameBased
	}

	public enum AdsDisplayMode{
		OnRestart,
		OnEndScreen
	}


	protected int currentSession;


	protected AdsMode mode = AdsMode.GameBased;
	protected AdsDisplayMode displayMode;
	
	/// <summary>
	/// This shares its name with Behaviour.enabled and hides it, so assigning it here never enables
	/// or disables the component.
	/// </summary>
	protected bool enabled = true;
	protected int frequency = 3;
	protected int startThreshold = 2;
	protected int endOfGameCount = 0;
	protected double startTime;
	protected double lastAdDisplayedTime = 0.0;
	protected float delayBeforeDisplayingAd = 0.0f;
	protected bool adsDelayedFlag = false;

	protected string adsConfigURL = "http://www.game-config.example/dev/game/admob_config.xml";
	protected string platformFilter = "android";

	void Awake () {
		// Only the first instance runs Init and survives scene loads. Later copies destroy
		// themselves, so the session count rises once per run.
		if (!instance) {
			Init();
			instance = this;
			DontDestroyOnLoad (gameObject);
		} else {
			Destroy (gameObject);
		}
	}

	void Init(){
		// get session amount
		currentSession = PlayerPrefs.GetInt("sessionNumber", 0);
		PlayerPrefs.SetInt ("sessionNumber", currentSession + 1);
		PlayerPrefs.Save ();

		// get platform filter
		if (Application.platform == RuntimePlatform.Android) {
			platformFilter = "android";
		} else if(Application.platform == RuntimePlatform.IPhonePlayer){
			platformFilter = "ios";
		}

		// The same base time is used in the time-based checks, so startTime and later elapsed
		// values are seconds on one scale.
		System.DateTime epochStart = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
		int timeElapsed = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;

		//Download file with settings
		StartCoroutine(WaitForXMLFileRequest(new WWW(adsConfigURL+"?t=" + timeElapsed)));

		startTime = (System.DateTime.UtcNow - epochStart).TotalSeconds;

		endOfGameCount = 0;
	}
	
	IEnumerator WaitForXMLFileRequest(WWW www)
	{
		yield return www;
		// check for errors
		if (www.error == null)
		{
			SetAdsParameters(www.text);
		}
	}
	
	
	void SetAdsParameters(string data){
		XmlDocument doc = new XmlDocument();
		// A null XmlResolver keeps the parser from loading external resources such as DTDs.
		doc.XmlResolver = null;
		
		doc.LoadXml(data);
		
		XmlNodeList adsList = doc.GetElementsByTagName("ads");
		
		XmlNode ads = null;
		
		if (adsList.Count > 0)
		{
			ads = adsList.Item(0);
			
		}
		

		bool useAppleAds = false;
		SortedDictionary <int, int> frequencyEntries = new SortedDictionary<int, int>();
		SortedDictionary <int, int> startEntries = new SortedDictionary<int, int>();
		
		foreach (XmlNode element in ads.ChildNodes){

			if(element.Name == "config"){
				// A config whose platform attribute names another platform is skipped. One without
				// the attribute applies everywhere, and later elements overwrite earlier values.
				if(element.Attributes.GetNamedItem("platform") != null && element.Attributes.GetNamedItem("platform").Value != platformFilter){
					continue;
				}
				foreach (XmlNode setting in element.ChildNodes) {
					if(setting.Name=="mode"){
						// Any text except "time" selects GameBased; likewise any text except
						// "onRestart" selects OnEndScreen.
						mode = setting.InnerText == "time" ? AdsMode.TimeBased : AdsMode.GameBased;
					}else if(setting.Name=="display"){
						displayMode = setting.InnerText == "onRestart" ? AdsDisplayMode.OnRestart : AdsDisplayMode.OnEndScreen;
						if(setting.Attributes.GetNamedItem("delay") != null){
							delayBeforeDisplayingAd = float.Parse(setting.Attributes.GetNamedItem("delay").Value, System.Globalization.CultureInfo.InvariantCulture);
						}
					}else if(setting.Name=="enabled"){
						enabled = (setting.InnerText=="true");
					}else if(setting.Name=="useAppleAds"){
						useAppleAds = (setting.InnerText=="true");
					}else if(setting.Name=="start"){
						int session = 0;//if it haves no session = default, so any session
						if(setting.Attributes.GetNamedItem("session") != null){
							session = int.Parse(setting.Attributes.GetNamedItem("session").Value);
						}
						// A repeated session value among start or frequency entries makes Add
						// throw.
						startEntries.Add(session, int.Parse(setting.InnerText));						
					}else if(setting.Name=="frequency"){
						int session = 0;//if it haves no session = default, so any session
						if(setting.Attributes.GetNamedItem("session") != null){
							session = int.Parse(setting.Attributes.GetNamedItem("session").Value);
						}
						frequencyEntries.Add(session, int.Parse(setting.InnerText));
					}
				}
			}
		}

		// Keys come in ascending order, so the last key not above currentSession wins. With 0→3
		// and 5→2, session 3 gets 3 and session 7 gets 2. If no key qualifies, the default stays.
		foreach(KeyValuePair<int, int> entry in frequencyEntries){
			if(entry.Key <= currentSession){
				frequency = entry.Value;
			}
		}
		
		foreach(KeyValuePair<int, int> entry in startEntries){
			if(entry.Key <= currentSession){
				startThreshold = entry.Value;
			}

		}
		
		
		if(useAppleAds){
			GameServices.UseAppleAds();
		}
		
	}

	protected void DisplayAdsIfNeeded(){
		if(AreAdsRemoved() || !enabled){
			return;
		}
		if(mode == AdsMode.TimeBased){
			System.DateTime epochStart = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
			int timeElapsed = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;
			// Both tests use whole seconds. With startThreshold 2 and frequency 3, an ad may be
			// scheduled from 2 s after startup, then only after more than 3 s since the last one.
			if( timeElapsed >= (startTime + startThreshold) && //Enough time passed since beginning to way your chances to show an ad.
			    timeElapsed > (lastAdDisplayedTime + frequency) &&
				GameServices.IsAdLoaded()){ // But just after some time has passed since you last click you WILL show the ad.
				adsDelayedFlag = true;
				Invoke("ShowAd", delayBeforeDisplayingAd);
				lastAdDisplayedTime = timeElapsed;
			}
		}else if(mode == AdsMode.GameBased){
			// With startThreshold 2 and frequency 3, counts 2, 5 and 8 qualify. frequency must not
			// be 0, or the modulo throws.
			if (endOfGameCount >= startThreshold && (endOfGameCount - startThreshold) % frequency == 0 ) {
				if(GameServices.IsAdLoaded()){
					adsDelayedFlag = true;
					Invoke("ShowAd", delayBeforeDisplayingAd);
				}else{
					// This offsets the increment below, so with no ad loaded the next call tests
					// the same count again.
					endOfGameCount --;
				}
			}
			endOfGameCount ++;
		}else{
			adsDelayedFlag = false;
		}
	}

	protected void ShowAd(){
		GameServices.ShowAd ();
		GameObject.FindWithTag ("GameController").GetComponent<GameController>().pauseToggle();
		Invoke("DisableDelayFlag", 0.5f);
	}

	protected void DisableDelayFlag(){
		adsDelayedFlag = false;
	}

	public void EndOfGame(){
		if(displayMode == AdsDisplayMode.OnEndScreen){
			DisplayAdsIfNeeded();
		}
	}

	public void RestartPressed(){
		if(displayMode == AdsDisplayMode.OnRestart){
			DisplayAdsIfNeeded();
		}
	}

	public void ResetCounter(){
		endOfGameCount = 0;
	}

	/// <summary>
	/// Returns true every time, so DisplayAdsIfNeeded and ShouldLoadAd stop at their first check.
	/// </summary>
	public bool AreAdsRemoved(){
		return true;
	}

	public bool ShouldWaitForAds(){
		return adsDelayedFlag;
	}

	public int GetCurrentSession(){
		return currentSession;
	}

	/// <summary>
	/// Applies DisplayAdsIfNeeded's tests without the IsAdLoaded check and without changing
	/// endOfGameCount.
	/// </summary>
	protected bool ShouldLoadAd(){
		if(AreAdsRemoved() || !enabled){
			return false;
		}
		if(mode == AdsMode.TimeBased){
			System.DateTime epochStart = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
			int timeElapsed = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;
			if( timeElapsed >= (startTime + startThreshold) && //Enough time passed since beginning to way your chances to show an ad.
			   timeElapsed > (lastAdDisplayedTime + frequency) ){ // But just after some time has passed since you last click you WILL show the ad.
				return true;
			}
		}else if(mode == AdsMode.GameBased){
			if (endOfGameCount >= startThreshold && (endOfGameCount - startThreshold) % frequency == 0 ) {
				return true;
			}
		}else{
			return false;
		}
		return false;
	}

	public void LoadAd(){
		if(ShouldLoadAd()){
			GameServices.LoadAd(GameSettings.ADMOB_ID_ANDROID);
		}
	}



}
