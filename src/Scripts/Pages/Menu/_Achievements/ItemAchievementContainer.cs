/*
 * Achievement row in the achievements list. Clicking its slider button passes the row back to
 * AchievementsManager. Its reward label is built one amount at a time, first by ClearAddResources
 * and then by AddResources calls.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using TMPro;

public class ItemAchievementContainer : MonoBehaviour {

    public Status_Achievement status;
    public TextMeshProUGUI TMPro_Description;

	[Header("ResourcesObtained")]
    public TextMeshProUGUI TMPro_Amount;
    int numResources;

	[Header("Slider")]
    public Slider sliderProgress;
    public TextMeshProUGUI TMPro_SliderInfo;
    public Image FillImage;

	[Header("Container")]
    public Image lockItem;

	[HideInInspector]
	public Type_Achievement typeAchievement;

    [HideInInspector]
    public int id;
    
    public Button btnSlider;

    private void Awake(){
        btnSlider.onClick.AddListener(()=>OnClick_btn_Slider());
    }

    void OnClick_btn_Slider(){
        AchievementsManager.instance.OnClick_btn_Achievement(this);
    }

    public void ClearAddResources(){
        TMPro_Amount.text = string.Empty;
        numResources = 0;
    }

    /// <summary>
    /// Amounts are joined with no separator, and a line break goes in only before the third one, so
    /// "A", "B", "C", "D" gives "AB" on the first line and "CD" on the next.
    /// </summary>
    public void AddResources(string amount){
        if (numResources == 2)
            TMPro_Amount.text = TMPro_Amount.text + Environment.NewLine;
        numResources++;
        TMPro_Amount.text = TMPro_Amount.text + amount;
    }
}
