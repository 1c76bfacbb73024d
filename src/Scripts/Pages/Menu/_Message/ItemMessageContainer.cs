/*
 * Message row. SetUp stores the message data and shows its text and reward label. The collect
 * button passes the row to MessagesManager, which reads messageUserData to grant the reward.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ItemMessageContainer : MonoBehaviour {

    public TextMeshProUGUI TMPro_Description;

    [HideInInspector]
    public MessageUserData messageUserData;

    public TextMeshProUGUI TMPro_Amount;

    public Button btnCollect;

    private void Awake() {
        btnCollect.onClick.AddListener(()=>Btn_Collect());
    }
    public void SetUp(MessageUserData _messageUserData, string _imgDescription) {
        ClearAddResources();
        messageUserData = _messageUserData;
        TMPro_Description.text = _messageUserData.msg;
        TMPro_Amount.text = _imgDescription;
    }

    void Btn_Collect(){
        MessagesManager.instance.OnClick_Btn_Message(this);
    }

    public void ClearAddResources() {
        TMPro_Description.text = string.Empty;
    }
}
