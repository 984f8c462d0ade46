/*
 * Shows a notice for each picked-up item. Pickup clones defaultSlot under this object and fills it
 * with the amount, name and sprite. After a delay it hides the notice and destroys it.
 */
using UnityEngine;

public class ItemPickupManager : MonoBehaviour
{
    public static ItemPickupManager Instance;
    public ItemPickupSlot defaultSlot;
    private void Awake()
    {
        Instance = this;
    }

    public void Pickup(ItemSlot item)
    {
        string toDisp = $"{item.amount} <size=90%>{item.item.name}";
        var slot = Instantiate(defaultSlot, transform);
        slot.Init(toDisp, item.item.sprite);
        // 0.85 * 1.5 gives a delay of 1.275 before hiding starts.
        this.DOAfter(() =>
        {
            slot.group.Group(false, 0.65f, () => { Destroy(slot.gameObject); });
        }, 0.85f * 1.5f);
    }
}
