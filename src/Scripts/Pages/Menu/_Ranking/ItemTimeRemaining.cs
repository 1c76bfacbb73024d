/*
 * Shows the time left after the fixed prefix "TIME REMAINING : ".
 */
using UnityEngine;
using TMPro;

public class ItemTimeRemaining : MonoBehaviour {
    public TextMeshProUGUI TMPro_TimeRemaining;
    public void SetUp(string dayLeft) {
        TMPro_TimeRemaining.text = "TIME REMAINING : " +  dayLeft;
    }
}
