/*
 * Wires two buttons on Awake; each click logs a Unity Analytics custom event and then opens an
 * external page, a website or a Facebook page.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Analytics;

public class Url : MonoBehaviour 
{
	public Button BtnElrinexGames;
	public Button BtnFacebook;
    
	void Awake () {
		BtnElrinexGames.onClick.AddListener(() => {UrlWebsiteElrinexGames ();});
		BtnFacebook.onClick.AddListener(() => {UrlFacebookElrinexGames ();});
	}

	void UrlWebsiteElrinexGames () {
		// The event is sent before the page opens.
		Analytics.CustomEvent (AnalyticEventKey.OnClick_Btn_Website);
		string URL = "http://www.studio.example";
		Application.OpenURL(URL);
	}

	void UrlFacebookElrinexGames () {
		Analytics.CustomEvent (AnalyticEventKey.OnClick_Btn_Facebook);
		Application.OpenURL("https://www.facebook.com/StudioPage/");
	}
}
