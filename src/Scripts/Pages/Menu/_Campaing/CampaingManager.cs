/*
 * Campaign page that shows one world of stage buttons at a time. Awake takes each child of
 * containerWorlds as a world and each child of containerWorldsTiles as that world's title, and
 * hides them all. It then collects every world's TrackInfo stages into listStages and shows the
 * world at index 0. The previous and next buttons move that index with wrap-around, and
 * OnClick_ChangeWorld shows only the chosen world and title. LoadCampaingRating locks, unlocks and
 * fills stars on listStages.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class CampaingManager : SimpleMenuPage<CampaingManager> {

    [Header("Controls")]
    public Button btnPreviousWorld;
    public Button btnNextWorld;
    int currentWorldIndex;
    int maxWorldIndex = 0;

    [Header("Info Stages")]
    public GameObject containerWorldsTiles;
    TextMeshProUGUI[] worldsTitles;
    public GameObject containerWorlds;
    GameObject[] worlds;
    [HideInInspector]
    public List<Stage> listStages = new List<Stage>();

    public override void Awake(){
        base.Awake();
        FillInfoTracks();
        AddListeners();
    }

    void AddListeners(){
        btnPreviousWorld.onClick.AddListener(() => Btn_PreviousWorld());
        btnNextWorld.onClick.AddListener(() => Btn_NextWorld());
    }

    public override void Show(){
        base.Show();
    }

    public override void Close(){
        base.Close();
    }

    void Btn_PreviousWorld() {
        // Wraps from the first world to the last. With three worlds maxWorldIndex is 2, so
        // Previous at 0 goes to 2.
        currentWorldIndex = ((currentWorldIndex - 1) < 0) ? maxWorldIndex : currentWorldIndex - 1;
        OnClick_ChangeWorld();
    }

    void Btn_NextWorld() {
        // Next at the last index, 2 in that example, goes back to 0.
        currentWorldIndex = (currentWorldIndex + 1 > maxWorldIndex) ? 0 : currentWorldIndex + 1;
        OnClick_ChangeWorld();
    }

    void FillInfoTracks() {
        worlds = new GameObject[containerWorlds.transform.childCount];
        for (int index = 0; index < worlds.Length; index++) {
            worlds[index] = containerWorlds.transform.GetChild(index).gameObject;
            worlds[index].SetActive(false);
        }
        // Titles are paired with worlds by child position, so title i belongs to world i and there
        // must be at least as many titles as worlds.
        worldsTitles = new TextMeshProUGUI[containerWorldsTiles.transform.childCount];
        for (int index = 0; index < worldsTitles.Length; index++) {
            worldsTitles[index] = containerWorldsTiles.transform.GetChild(index).GetComponent<TextMeshProUGUI>();
            worldsTitles[index].enabled = false;
        }
        for (int i = 0; i < worlds.Length; i++) {
            for (int j = 0; j < worlds[i].transform.childCount; j++) {
                // Every child of a world must have a TrackInfo, and its serialized Stage is the
                // one added to listStages.
                Stage stage = worlds[i].transform.GetChild(j).GetComponent<TrackInfo>().trackInfo;
                stage.SetStars();
                listStages.Add(stage);
            }
        }
        maxWorldIndex = worlds.Length - 1;
        worlds[currentWorldIndex].SetActive(true);
        worldsTitles[currentWorldIndex].enabled = true;
    }

    void OnClick_ChangeWorld() {
        for (int index = 0; index < worlds.Length; index++) {
            if (index == currentWorldIndex) {
                worlds[index].SetActive(true);
                worldsTitles[index].enabled = true;
            }
            else {
                worlds[index].SetActive(false);
                worldsTitles[index].enabled = false;
            }
        }
    }

}

/// <summary>
/// Serialized data for one stage button, read by the rating loader and by TrackInfo.
/// </summary>
[Serializable]
public class Stage {

    public TextMeshProUGUI level;
    public Type_Stage typeStage;
    public Map_ID mapID;
    public Transform starsContainer;
    public Image Padlock;

    [HideInInspector]
    public bool bandPadlock;
    [HideInInspector]
    public List<Image> listStars = new List<Image>();

    /// <summary>
    /// Keeps bandPadlock equal to whether the padlock image is shown. TrackInfo will not start a
    /// stage while it is true.
    /// </summary>
    public void SetActivePadLock(bool value) {
        Padlock.enabled = value;
        bandPadlock = value;
    }

    /// <summary>
    /// Adds one Image for each child of starsContainer and never clears the list. FillInfoTracks
    /// calls it once for each stage.
    /// </summary>
    public void SetStars() {
        for (int iStar = 0; iStar < starsContainer.childCount; iStar++) {
            listStars.Add(starsContainer.GetChild(iStar).GetComponent<Image>());
        }
    }
}
