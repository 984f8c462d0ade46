/*
 * Controls the portal menu: a root canvas group plus named submenu groups. The button methods show
 * the submenu whose GameObject name matches the given string, hide all the others, and call OnOpen
 * on the shown one if it has a VoidMenu. Continue hides the root, raises the static OnClose event
 * and heals the player to full. Instance holds the last object to run Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class VoidPortalMenu : MonoBehaviour
{
    public static VoidPortalMenu Instance;

    [Header("References")]
    [SerializeField] public CanvasGroup group;

    private OpenMenu menu;
    
    public List<CanvasGroup> menus;

    private void Awake()
    {
        Instance = this;
    }

    public void Open()
    {
        group.Group(true);
        Open("");
    }

    public void Continue()
    {
        group.Group(false);
        OnClose?.Invoke();
        Player.Instance?.Health.HealToFull();
    }

    public void QuitButton()
    {
        GameManager.Instance.Save();
        Application.Quit();
    }

    public void Levels() => Open("Levels");
    public void Upgrade() => Open("Upgrades");
    public void Quest() => Open("Quests");
    
    public void Travel() => Open("Travel");

    private enum OpenMenu
    {
        None,
        Levels,
        Upgrade,
        Quests,
        Rest,
        Travel
    }
    
    void Open(string name)
    {
        menus.ForEach(x =>
        {
            // Matching is by GameObject name, so renaming a submenu object in the scene stops its
            // button from opening it.
            var open = x.gameObject.name == name;
            x.Group(open);
            if(open && x.TryGetComponent(out VoidMenu menu))
                menu.OnOpen();
        });
    }

    public static Action OnClose;
}
