/*
 * Displays one inventory slot. The first UpdateSlot caches the child components and loads a shared
 * Empty sprite, then shows the item's sprite and amount. Click, Hover and StopHover only forward
 * to callbacks that other code assigns.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ItemSlotScript : MonoBehaviour
{
    Image itemImage;
    TextMeshProUGUI amount;

    bool init = false;
    ItemSlot item = null;

    static Sprite empty;

    static bool sInit;
    static void SInit()
    {
        empty = Resources.Load<Sprite>("Empty");
        sInit = true;
    }

    void Init()
    {
        // Takes the second Image in hierarchy order, so this throws unless there are at least two.
        itemImage = GetComponentsInChildren<Image>()[1];
        amount = GetComponentInChildren<TextMeshProUGUI>();
        init = true;
        if (!sInit)
            SInit();
        UpdateSlot(item);
    }

    public void UpdateSlot(ItemSlot slot)
    {
        if (!init)
            Init();
        if (slot == null)
        {
            // A null slot becomes amount -1, which shows the Empty sprite and blank text.
            slot = new(null, -1);
        }
        itemImage.sprite = slot.item?.sprite;
        if (slot.item == null)
            itemImage.sprite = empty;
        var am = slot.amount.ToString();
        if(slot.amount == -1)
            am = "";
        amount.text = am;

        item = slot;
    }

    public Action click;
    public void Click()
    {
        click?.Invoke();
    }

    public Action hover;
    public void Hover()
    {
        hover?.Invoke();
    }
    public Action stophover;
    public void StopHover()
    {
        stophover?.Invoke();
    }
}
