/*
 * Ranking total-score row: SetUp writes the place, username and score strings into their three
 * labels.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using TMPro;


public class ItemRankingTotalScore : MonoBehaviour {

    public TextMeshProUGUI TMPro_Place;
    public TextMeshProUGUI TMPro_Username;
    public TextMeshProUGUI TMPro_Score;

    public void SetUp(string place, string username, string score) {
        TMPro_Place.text = place;
        TMPro_Username.text = username;
        TMPro_Score.text = score;
    }
}
