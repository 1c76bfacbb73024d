/*
 * Inspector data holder pairing a shop item type and amount with its button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using UnityEngine.Advertisements;

public class ItemShopInformation : MonoBehaviour
{
    public Type_ShopItem typeShopItem;
    public int amount;
    public Button btn;
}
