/*
 * Shop menu page that adds nothing to SimpleMenuPage; each override only calls the base
 * implementation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using UnityEngine.Advertisements; // Ads

public class ShopManager : SimpleMenuPage<ShopManager>
{
    public override void Awake()
    {
        base.Awake();
    }

    public override void Show()
    {
        base.Show();
    }

    public override void Close()
    {
        base.Close();
    }
}
