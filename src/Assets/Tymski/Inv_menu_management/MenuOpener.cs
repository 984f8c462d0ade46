/*
 * OpenMenu calls Group(true) on the listed CanvasGroup whose GameObject name matches and
 * Group(false) on every other one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuOpener : MonoBehaviour
{
    public List<CanvasGroup> Menus;

    public void OpenMenu(string name)
    {
        Menus.ForEach(x => 
        {
            if(x.gameObject.name == name)
                x.Group(true);
            else
                x.Group(false);
        });
    }
}
