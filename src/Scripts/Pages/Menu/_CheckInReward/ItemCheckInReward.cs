/*
 * Fills one check-in reward slot: the sprite, the amount text, and the clear mark, which shows
 * only when clear is true.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ItemCheckInReward : MonoBehaviour {

    public Image imgReward;
    public TextMeshProUGUI TMPro_Amount;
    public Image imgClear;

    public void SetUp(Sprite spReward, string amount, bool clear) {
        imgReward.sprite = spReward;
        TMPro_Amount.text = amount;
        imgClear.enabled = clear;
    }

}
