/*
 * Reward popup page that displays a gold amount.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using UnityEngine.Advertisements;

public class RewardMessage : SimpleMenuPage<RewardMessage>
{
    public TextMeshProUGUI TMPro_Gold;

    public override void Awake()
    {
        base.Awake();
    }

    public void Btn_Show(int goldReward)
    {
        TMPro_Gold.text = "<size=33><sprite=3></size>" + goldReward;
        // Opens the container directly, so unlike Show it raises no EventClickOptionMenu.
        containerMenu.SetActive(true);
    }
}
