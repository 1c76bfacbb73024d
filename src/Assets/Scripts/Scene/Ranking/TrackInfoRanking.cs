/*
 * Map button in the ranking list: holds one RankingTracksInfo and its sprite, shows a selection
 * highlight, and forwards clicks to RankingManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

public class TrackInfoRanking : MonoBehaviour
{
    public Button btnTrack;
    public RankingTracksInfo rankingTracksInfo;
    public Image imageMap;
    public Image imgSelected;

    // Starts
    public void SetUp(RankingTracksInfo _rankingTracksInfo, Sprite spMap)
    {
        rankingTracksInfo = _rankingTracksInfo;
        imageMap.sprite = spMap;

        btnTrack.onClick.AddListener(() => Btn_Track());
        ImgSelectedSetActive(false);
    }

    // Btns
    public void Btn_Track()
    {
        // Highlights itself before the manager either clears the previous selection or starts the
        // stage.
        ImgSelectedSetActive(true);
        Singleton<RankingManager>.instance.Btn_Stage(this);
    }

    // Functions
    public void ImgSelectedSetActive(bool value)
    {
        imgSelected.enabled = value;
    }
}
