/*
 * Generic base for singleton menu pages: Show and Close raise events that other scripts can
 * subscribe to, and the page's own handlers, added first in Awake, toggle containerMenu.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SimpleMenuPage<T> : Singleton<T> where T : SimpleMenuPage<T>
{
    public event Action EventClickOptionMenu;
    public event Action EventCloseMenu;

    // Variables
    public GameObject containerMenu;
    public Button btnClose;

    // Functions
    public override void Awake()
    {
        base.Awake();
        // Pages start hidden, and the close button raises the close event.
        containerMenu.SetActive(false);

        EventClickOptionMenu += OnClickOptionMenu;
        EventCloseMenu += OnCloseMenu;

        btnClose.onClick.AddListener(() => Close());
    }

    public virtual void Show()
    {
        EventClickOptionMenu();
    }

    public virtual void Close()
    {
        EventCloseMenu();
    }

    protected virtual void OnClickOptionMenu()
    {
        containerMenu.SetActive(true);
    }

    protected virtual void OnCloseMenu()
    {
        containerMenu.SetActive(false);
    }
}
