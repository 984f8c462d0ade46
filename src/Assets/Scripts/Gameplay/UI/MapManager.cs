/*
 * Shows and hides a map canvas with a 0.25-second fade, toggled by the Map input action. It
 * creates and enables its own InputMaster instance, disables it on destroy, and starts hidden.
 * SetGroup keeps the open flag, interactivity and raycast blocking in step with the fade target.
 */
using DG.Tweening;
using UnityEngine;


public class MapManager : MonoBehaviour
{
    private CanvasGroup group;
    private InputMaster input;
    
    void Start()
    {
        group = GetComponent<CanvasGroup>();
        SetGroup(false);

        input = new InputMaster();
        input.Enable();

        input.UI.Map.started += _ => { Toggle(); };
    }

    private bool open;
    private void Toggle()
    {
        SetGroup(!open);
    }
    
    private void SetGroup(bool a)
    {
        open = a;
        group.DOFade(a ? 1 : 0, 0.25f);
        group.interactable = a;
        group.blocksRaycasts = a;
    }

    private void OnDestroy()
    {
        input.Disable();
    }
}
