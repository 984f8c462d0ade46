/*
 * Base for the portal submenus. VoidPortalMenu calls OnOpen when a submenu is shown, and here it
 * does nothing.
 */
using DG.Tweening;
using UnityEngine;

public class VoidMenu : MonoBehaviour
{

    public virtual void OnOpen()
    {
        
    }
}
