/*
 * Pauses, resumes and speeds up the game by writing the global Time.timeScale, and drives the
 * pause menu with its home and restart confirmation dialogs. Awake publishes the singleton, hides
 * the menu panels and wires every button to its handler. Start subscribes to Manager's game-over
 * and win events and has AnimationPath subscribe to this class's pause and resume events. Pause
 * saves the scale it replaces so Continue can put it back, while fast-forward, game end and
 * leaving the stage reset the scale to normal.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;

public class TimeManager : MonoBehaviour {

	/// <summary>
	/// Pairs a button that opens a confirmation panel with that panel and its Yes and No buttons;
	/// SetUp starts the panel hidden.
	/// </summary>
	[Serializable]
	public class ButtonConfirmationGroup
	{
		public GameObject container;
		public Button btn;
		public Button btn_Yes;
		public Button btn_No;

		public void SetUp ()
		{
			container.SetActive (false);
		}

		public void SetActive (bool value)
		{
			container.SetActive (value);
		}
	}

	public GameObject containerTools;
	[Header("Control Buttons")]
	public Button btnPause;
	public Button btnContinue;

	[Header("Controls Home Confirmation")]
	public ButtonConfirmationGroup btnHome;

	[Header("Controls Restart Confirmation")]
	public ButtonConfirmationGroup btnRestart;

	[Header("Controls FastForward")]
	public Image currentImgForward;
	public Sprite imgForward;
	public Sprite imgFastForward;
	bool IsFastForward;
	/// <summary>
	/// Scale used while fast-forwarding, so ten game seconds pass per real second.
	/// </summary>
	float timeScaleFastForward = 10f;
	int defaultTimeScale = 1;

	//private
	private float currentTimeScale;

	//Singleton
	public static TimeManager instance;

	public event Action EventPause;
	public event Action EventResume;
	public event Action EventForward;
	public event Action EventFastForward;

	void Awake ()
	{
		instance = this;
		containerTools.SetActive (false);
		btnHome.SetUp ();
		btnRestart.SetUp ();
		AddListeners ();
	}

	private void AddListeners ()
	{
		btnPause.onClick.AddListener (()=>
		{
			Btn_Pause ();
		});
		btnContinue.onClick.AddListener (()=>
		{
			Btn_Continue ();
		});

		btnHome.btn.onClick.AddListener (() => 
		{
			Btn_Home ();
		});

		btnHome.btn_Yes.onClick.AddListener (() => 
		{
			Btn_Home_Yes ();
		});

		btnHome.btn_No.onClick.AddListener (() => 
		{
			Btn_Home_No ();
		});

		btnRestart.btn.onClick.AddListener (() => 
		{
			Btn_Restart ();
		});

		btnRestart.btn_Yes.onClick.AddListener (() => 
		{
			Btn_Restart_Yes ();
		});
		btnRestart.btn_No.onClick.AddListener (() => 
		{
			Btn_Restart_No ();
		});
	}

	//Controllers
	void Start ()
	{
		Manager.instance.EventGameIsOver += OnGameIsOver;
		Manager.instance.EventPlayerWins += OnPlayerWins;
		// Requires AnimationPath.instance to be assigned already, since this call hooks that class
		// to EventPause and EventResume.
		AnimationPath.instance.SetUpEvents ();
	}

	//Buttons
	public void Btn_Pause ()
	{
		containerTools.SetActive (true);
		// Saved so Continue restores the speed from before the pause; for example, pausing during
		// fast-forward saves 10, and Continue resumes at 10.
		currentTimeScale = Time.timeScale;
		Time.timeScale = 0;
		EventPause.Invoke ();
	}

	public void Btn_Continue ()
	{
		containerTools.SetActive (false);
		Time.timeScale = currentTimeScale;
		EventResume.Invoke ();
	}

	public void Btn_Home ()
	{
		btnHome.SetActive (true);
	}

	public void Btn_Home_Yes ()
	{		
		// Time.timeScale is global and outlives the scene load, so it is reset to 1 here or the
		// next scene would start frozen at 0.
		Time.timeScale = defaultTimeScale;
		NewScene.instance.LoadScene (Type_Scene.Home.ToString(), Type_Audio.Home, false);
	}

	public void Btn_Home_No ()
	{
		btnHome.SetActive (false);
	}

	//Reset Restart
	public void Btn_Restart ()
	{
		btnRestart.SetActive (true);
	}

	public void Btn_Restart_Yes ()
	{
		Time.timeScale = defaultTimeScale;
		NewScene.instance.LoadMultipleScene (ApplicationController.instance.gameConfig.typeStage.ToString(), Type_Stage.WorldMap_UIMenu.ToString(), Type_Audio.WorldMap_ID_1, false);
	}

	public void Btn_Restart_No ()
	{
		btnRestart.SetActive (false);
	}

	public void btn_Forward ()
	{
		// Entering fast-forward raises EventForward, and leaving it raises EventFastForward.
		if (!IsFastForward) {
			FastForward ();

			if (EventForward != null) {
				EventForward.Invoke ();
			}

		} else {
			StopFastForward ();

			if (EventFastForward != null) {
				EventFastForward.Invoke ();
			}
		}
	}

	private void FastForward ()
	{
		IsFastForward = true;
		currentImgForward.sprite = imgFastForward;
		Time.timeScale = timeScaleFastForward;
	}

	private void StopFastForward ()
	{
		IsFastForward = false;
		currentImgForward.sprite = imgForward;
		Time.timeScale = defaultTimeScale;
	}

	//GamePlayStatus
	private void OnGameIsOver ()
	{
		RestoreTime ();
	}

	private void OnPlayerWins ()
	{
		RestoreTime ();
	}

	private void RestoreTime ()
	{
		Time.timeScale = defaultTimeScale;
	}



	void OnApplicationPause(bool pauseStatus)
	{
		Debug.Log ("OnApplicationPause");
		// Only pauses a running, unpaused game, so a second call cannot overwrite the saved scale
		// with 0.
		if (Time.timeScale != 0 && Manager.instance.statusGame == StatusGame.play)
		{
			Btn_Pause ();
		}
	}
}
