/*
 * Difficulty selector for the campaign. Awake sets the shared game config to Easy and highlights
 * only the Easy button. Each click writes its difficulty to the config, moves the highlight from
 * the active button to itself, then raises EventClickGameMode. Subscribers such as
 * LoadCampaingRating then redraw for the new difficulty.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ModesManager : MonoBehaviour {

    [Serializable]
    public class BtnGameMode {
        public Image btnImg;
        public Button btn;
        public TextMeshProUGUI text;
        public Color activeColor;
        public Color deactiveColor;
        public void AddListener(UnityEngine.Events.UnityAction call) {
            btn.onClick.AddListener(call);
        }
        public void Active(Sprite img) {
            btnImg.sprite = img;
            btnImg.color = activeColor;
            text.color = activeColor;
        }
        public void Deactive(Sprite img) {
            btnImg.sprite = img;
            btnImg.color = deactiveColor;
            text.color = deactiveColor;
        }
    }

    public BtnGameMode btnEasy;
    public BtnGameMode btnMedium;
    public BtnGameMode btnHard;
    /// <summary>
    /// The highlighted button. Each click turns it off before turning on the new one, so clicking
    /// the active button again leaves it active.
    /// </summary>
    BtnGameMode currentBtn;

    public Sprite activeContainer;
    public Sprite deactiveContainer;
    public event Action EventClickGameMode;

    private void Awake() {
        ApplicationController.instance.gameConfig.difficulty = Difficulty.Easy;
        btnEasy.Active(activeContainer);
        btnMedium.Deactive(deactiveContainer);
        btnHard.Deactive(deactiveContainer);
        currentBtn = btnEasy;
        AddListeners();
    }

    private void AddListeners(){
        btnEasy.AddListener(() => OnClick_btnModeEasy());
        btnMedium.AddListener(() => OnClick_btnModeMedium());
        btnHard.AddListener(() => OnClick_btnModeHard());
    }

    public void OnClick_btnModeEasy() {
        ApplicationController.instance.gameConfig.difficulty = Difficulty.Easy;
        currentBtn.Deactive(deactiveContainer);
        btnEasy.Active(activeContainer);
        currentBtn = btnEasy;
        // Raised after the difficulty is stored, so handlers read the new value from gameConfig.
        EventClickGameMode.Invoke();
    }

    public void OnClick_btnModeMedium(){
        ApplicationController.instance.gameConfig.difficulty = Difficulty.Medium;
        currentBtn.Deactive(deactiveContainer);
        btnMedium.Active(activeContainer);
        currentBtn = btnMedium;
        EventClickGameMode.Invoke();
    }

    public void OnClick_btnModeHard(){
        ApplicationController.instance.gameConfig.difficulty = Difficulty.Hard;
        currentBtn.Deactive(deactiveContainer);
        btnHard.Active(activeContainer);
        currentBtn = btnHard;
        EventClickGameMode.Invoke();
    }
}
