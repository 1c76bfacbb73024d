/*
 * Runs the settings page with three tabs, account, sound and credits, each a serializable ITools
 * holding its own container. Awake calls every tab's SetUp, which caches the tab image, wires the
 * buttons and then disables the tab. SetActiveMenu enables the tab whose container equals the
 * given one and disables the rest, or disables all when given null. Show opens the account tab and
 * Close disables all. Disabling the account or sound tab also saves its values, so closing the
 * page or switching tabs stores them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using UnityEngine.SceneManagement ;

public class Tools : SimpleMenuPage <Tools> {

	public Sprite TabSelected;
	public Sprite TabNotSelected;
	public Color activeTextColor;
	public Color deactiveTextColor;

	[Header ("Menu_Account")]
	public Tools_Account menu_Account;
	[Header ("Menu_Sound")]
	public Tools_Sound menu_Sound;
	[Header ("Menu_Credit")]
	public Tools_Credit menu_Credit;

	/// <summary>
	/// The order here is the order SetUp runs in and the order tabs are compared in SetActiveMenu.
	/// </summary>
	List<ITools> listTools = new List<ITools> ();

	public override void Awake () 
	{
		base.Awake ();
		listTools.Add (menu_Account);
		listTools.Add (menu_Sound);
		listTools.Add (menu_Credit);

		for (int i = 0; i < listTools.Count; i++) {
			listTools [i].SetUp ();
		}
	}

	public override void Show () 
	{
		SetActiveMenu (menu_Account);
		base.Show ();
	}

	public override void Close () 
	{
		base.Close ();
		SetActiveMenu ();
	}

	public void Btn_Account () {
		SetActiveMenu (menu_Account);
	}

	public void Btn_Sound () {
		SetActiveMenu (menu_Sound);
	}

	public void Btn_Credit () {
		SetActiveMenu (menu_Credit);
	}

	public void SetActiveMenu (ITools _ITools = null) 
	{
		if (_ITools != null) 
		{
			foreach (ITools tools in listTools) 
			{
				// Tabs are matched by their container object, not by the ITools reference.
				if (tools.containerMenu.Equals (_ITools.containerMenu)) {
					tools.Enable ();
				} else {
					tools.Disable ();
				}
			}
		}
		else
		{
			foreach (ITools tools in listTools) 
			{
				tools.Disable ();
			}
		}
	}

	[System.Serializable]
	public class Tools_Account : ITools
	{
		public TextMeshProUGUI TMPro_Version;
		public TextMeshProUGUI TMPro_GameID;
		public Button btnLogOut;
		public Button btnDeleteSavedData;
		public GameObject Menu_DeleteSavedData;
		public Button btnConfirm_DeleteSavedData;
		public Button btnCancel_DeleteSavedData;
		public GameObject Menu_MessageConfirmationDeleteDataSaved;
		public Button btnClose;
		public OnTabClick tab;

		public override void SetUp () 
		{
			// Shows the stored username, or an empty string when none is saved; each later Disable
			// writes this text back to PlayerPrefs.
			TMPro_GameID.text = PlayerPrefs.GetString (PlayerPrefsKey.username, string.Empty);
			TMPro_Version.text = BuildSettings.bundleVersion;
			tab.SetUp ();
			AddListeners ();
			Disable ();
		}

		void AddListeners () 
		{
			tab.btnTab.onClick.AddListener (() => {Singleton<Tools>.instance.Btn_Account ();});
			btnLogOut.onClick.AddListener (() => {Btn_LogOut ();});
			btnDeleteSavedData.onClick.AddListener (() => {Btn_DeleteSavedData ();});
			btnConfirm_DeleteSavedData.onClick.AddListener (() => {Btn_Confirm_DeleteSavedData ();});
			btnCancel_DeleteSavedData.onClick.AddListener (() => {Btn_Cancel_DeleteSavedData ();});
			btnClose.onClick.AddListener (() => {Btn_Close ();});
		}

		public override void Enable () {
			tab.Enable ();
			containerMenu.SetActive (true);
		}

		public override void Disable () 
		{
			tab.Disable ();
			// Also hides both delete dialogs so the tab reopens without them.
			Save ();
			containerMenu.SetActive (false);
			Menu_DeleteSavedData.SetActive (false);
			Menu_MessageConfirmationDeleteDataSaved.SetActive (false);
		}

		void Save () {
			PlayerPrefs.SetString (PlayerPrefsKey.username, TMPro_GameID.text);
		}

		void Btn_DeleteSavedData () {
			Menu_DeleteSavedData.SetActive (true);
		}

        void Btn_LogOut () 
        {
            // Logging out clears the stored username and password, then loads the intro scene.
            PlayerPrefs.SetString (PlayerPrefsKey.username, string.Empty);
            PlayerPrefs.SetString (PlayerPrefsKey.password, string.Empty);
            NewScene.instance.LoadScene(Type_Scene.Intro.ToString(), Type_Audio.None, false);
        }

		void Btn_Confirm_DeleteSavedData () 
		{
			// Data is deleted at once, and the dialog then gives way to the confirmation message.
			LoadData.instance.Delete ();
			Menu_DeleteSavedData.SetActive (false);
			Menu_MessageConfirmationDeleteDataSaved.SetActive (true);
		}

		void Btn_Cancel_DeleteSavedData () {
			Menu_DeleteSavedData.SetActive (false);
		}

		void Btn_Close () {
            NewScene.instance.LoadScene(Type_Scene.Intro.ToString(), Type_Audio.None, false);
		}
	}
		
	[System.Serializable]
	public class Tools_Sound : ITools
	{
		public List<SliderControl> sliderControl;
		public OnTabClick tab;
		/// <summary>
		/// Step for the minus and plus buttons, 1% of the slider's 0 to 1 range.
		/// </summary>
		float valueChanged = 0.01f;

		public override void SetUp () 
		{
			tab.SetUp ();
			AddListeners ();
			Disable ();
		}

		void AddListeners () 
		{
			tab.btnTab.onClick.AddListener (() => {Singleton<Tools>.instance.Btn_Sound ();});

			foreach (SliderControl item in sliderControl) 
			{
				item.SetUp ();
				item.slider.minValue = 0;
				item.slider.maxValue = 1;
				// Range, current volume and mute state are set before the listeners are added, so
				// these assignments do not call back into AudioManager.
				item.slider.value = AudioManager.instance.GetVolume (item.type_AudioSource);
				item.slider.onValueChanged.AddListener ((float value) => {Btn_Slider (value, item);});

				item.toggle.isOn = AudioManager.instance.GetMuteSts (item.type_AudioSource);
				item.toggle.onValueChanged.AddListener ((bool value) => {Btn_Toggle (value, item);});

				item.btnMinus.onClick.AddListener (() => {Btn_Minus (item);});
				item.btnPlus.onClick.AddListener (() => {Btn_Plus (item);});   
			}
		}

		public override void Enable () {
			tab.Enable ();
			containerMenu.SetActive (true);
		}

		public override void Disable () 
		{
			// Leaving the sound tab asks AudioManager to save, which also happens once in SetUp
			// through Disable.
			Save ();
			tab.Disable ();
			containerMenu.SetActive (false);
		}

		public void Btn_Minus (SliderControl sliderControl) {
			// The slider clamps to its 0 to 1 range, so minus at 0 stays 0; setting value also
			// fires onValueChanged, which calls SetVolume as well.
			sliderControl.slider.value -= valueChanged;
			AudioManager.instance.SetVolume (sliderControl.type_AudioSource, sliderControl.slider.value);
		}

		public void Btn_Plus (SliderControl sliderControl) {
			sliderControl.slider.value += valueChanged;
			AudioManager.instance.SetVolume (sliderControl.type_AudioSource, sliderControl.slider.value);
		}

		public void Btn_Toggle (bool isClick, SliderControl sliderControl) {
			AudioManager.instance.Mute (sliderControl.type_AudioSource, isClick);
		}

		public void Btn_Slider (float value, SliderControl sliderControl) {
			// Reads slider.value rather than the passed value; both hold the same number here.
			AudioManager.instance.SetVolume (sliderControl.type_AudioSource, sliderControl.slider.value);
		}

		public void Save () {
			AudioManager.instance.Save ();
		}
	}

	[System.Serializable]
	public class SliderControl 
	{
		public Type_AudioSource type_AudioSource;
		[HideInInspector]
		public string playerPrefsKey;
		public Slider slider;	
		public Button btnMinus;
		public Button btnPlus;
		public Toggle toggle;
		bool IsToggleCheck;

		public void SetUp () {
			// Any type other than Sound gets the music volume key.
			playerPrefsKey = type_AudioSource == Type_AudioSource.Sound ? PlayerPrefsKey.volumeSound : PlayerPrefsKey.volumeMusic;
		}
	}

	[System.Serializable]
	public class Tools_Credit : ITools
	{
		public OnTabClick tab;

		public override void SetUp () 
		{
			tab.btnTab.onClick.AddListener (() => {Singleton<Tools>.instance.Btn_Credit ();});
			// tab.SetUp must run before Disable, which uses the cached tab image.
			tab.SetUp ();
			Disable ();
		}

		public override void Enable () {
			tab.Enable ();
			containerMenu.SetActive (true);
		}

		public override void Disable () {
			tab.Disable ();
			containerMenu.SetActive (false);
		}
	}

	[System.Serializable]
	public class OnTabClick 
	{
		public Button btnTab;	
		Image tabImg;
		public TextMeshProUGUI tabText;	

		public void SetUp () {
			// Caches the button's Image; Enable and Disable use it, so SetUp must run first.
			tabImg = btnTab.GetComponent <Image> ();
		}

		public void Enable () 
		{
			// Sprites and colors come from the Tools page and are shared by all tabs.
			tabImg.sprite = Singleton<Tools>.instance.TabSelected;
			tabText.color = Singleton<Tools>.instance.activeTextColor;
		}

		public void Disable () 
		{
			tabImg.sprite = Singleton<Tools>.instance.TabNotSelected;
			tabText.color = Singleton<Tools>.instance.deactiveTextColor;
		}
	}

	[System.Serializable]
	public class ITools 
	{
		public GameObject containerMenu;

		public virtual void SetUp () {}

		public virtual void Enable () {}

		public virtual void Disable () {}
	}
}
