/*
 * A weighted random picker: each drop's chance is its weight divided by the total weight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Random = UnityEngine.Random;

[Serializable]
public class DropTable<T>
{
    [Serializable]
    public class Drop
    {
        public T item;
        public float weight = 1;
    }

    public List<Drop> items = new List<Drop>();
    float total;

    public void Init()
    {
        total = items.Sum(x => x.weight);
    }

    public T GetItem()
    {
        // The total is computed on the first pick and cached, so later weight changes need another
        // Init. A total of zero or less is recomputed on every call.
        if (total <= 0) Init();
        float pick = Random.value * total;
        foreach (var drop in items)
        {
            pick -= drop.weight;
            // Example: with weights 1 and 3, a pick of 2.5 becomes 1.5 after the first drop and
            // -1.5 at the second, so the second drop is returned.
            if (pick < 0) return drop.item;
        }
        // Reached when the pick equals the total. An empty table returns default.
        return items.Count > 0 ? items[items.Count - 1].item : default;
    }
}
