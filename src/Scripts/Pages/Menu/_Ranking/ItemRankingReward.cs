/*
 * Ranking reward row: SetUp writes a description and its reward text into two labels.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using TMPro;

public class ItemRankingReward : MonoBehaviour {

    public TextMeshProUGUI TMPro_Description;
    public TextMeshProUGUI TMPro_Reward;

    public void SetUp(string description, string reward) {
        TMPro_Description.text = description;
        TMPro_Reward.text = reward;
    }
}
