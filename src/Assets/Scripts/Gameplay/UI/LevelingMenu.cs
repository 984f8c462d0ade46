/*
 * Lets the player plan stat increases and pay for them with XP. Opening the menu builds one row
 * per entry in Inventory.Stats. Each row has plus and minus buttons that change a pending increase
 * held in its StatObject, and UpdateSlots redraws the rows and totals after every change. Cost is
 * the sum of GetXP for each level from the current total level up to the planned total. Apply
 * commits only when that sum fits in Inventory.XP: it adds the increases to the stats, spends the
 * XP and raises UpdateStats.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelingMenu : VoidMenu
{
    [Header("Defaults")]
    [SerializeField] public GameObject defaultStat;
    
    [Header("References")]
    [SerializeField] public Transform statParent;
    [SerializeField] public TextMeshProUGUI levelText;
    [SerializeField] public TextMeshProUGUI xpText;
    List<StatObject> statObjects = new List<StatObject>();
    private List<Stat> statList;
    
    const int MAX_STAT_LVL = 99;

    public override void OnOpen()
    {
        // Rows from an earlier opening are destroyed first, so any unapplied increases are
        // discarded each time the menu opens.
        statObjects.ForEach(x => Destroy(x?.obj));
        statObjects.Clear();
        
        statList = Inventory.Stats;
        
        int i = 0;
        foreach (var item in statList)
        {
            // A per-iteration copy, so each button listener changes its own row.
            var ind = i;
            GameObject g = Instantiate(defaultStat, statParent);
            StatObject acc = new StatObject(g)
            {
                statistic = item
            };

            acc.plus.onClick.AddListener(() => Change(ind, 1));
            acc.minus.onClick.AddListener(() => Change(ind, -1));
            
            statObjects.Add(acc);
            i++;
        }
        
        UpdateSlots();
    }
    
    

    void UpdateSlots()
    {
        int oldLvl = 0;
        int newLvl = 0;
        
        foreach (var stat in statObjects)
        {
            int old = stat.statistic.Level;
            // Rich text showing the stat name, then the saved level -> the planned level, with the
            // planned value coloured by GetCol.
            stat.tmp.text = $"{stat.statistic.Name}<pos=50%><size=87%>{old} -> <color={GetCol(old, old + stat.increase)}>{old + stat.increase}";
            oldLvl += old;
            newLvl += old + stat.increase;

            // final is the level a minus press would reach. Minus is enabled only while final
            // stays at or above the saved level, so planned increases can be undone but saved
            // levels can never go down. Change separately rejects any level above MAX_STAT_LVL.
            int final = stat.statistic.Level + stat.increase - 1;
            stat.minus.interactable = !(final < 0 || final < stat.statistic.Level);
            stat.plus.interactable = !(final >= MAX_STAT_LVL);
        }
        
        levelText.text = $"Level<pos=50%><size=87%>{oldLvl} -> <color={GetCol(oldLvl, newLvl)}>{newLvl}";
        // before is the total cost of the whole plan, and forNew is the cost of the next level
        // past the planned total. The first line colours the XP left after the plan red when it is
        // below forNew.
        int before = GetTotalXp(oldLvl, newLvl);
        int forNew = GetXP(GetTotalNewLVL());
        xpText.text = $"Cost<pos=50%><size=87%><color={GetCol(forNew, Inventory.XP - before)}>{Inventory.XP - before} xp / {forNew} xp</color>\n" + 
                      $"<size=100%>Total Cost<pos=50%><size=87%>{Inventory.XP} xp / {before} xp";
    }

    int GetTotalLVL()
    {
        int lvl = 0;
        foreach (var i in statObjects)
            lvl += i.statistic.Level;
        return lvl;
    }

    int GetTotalNewLVL()
    {
        int lvl = 0;
        foreach (var i in statObjects)
            lvl += i.statistic.Level + i.increase;
        return lvl;
    }

    /// <summary>
    /// Cost to go from level Lvl to Lvl + 1. At level 0 it is 1. At level 19 it is floor(0.02 * 19
    /// * 100^1.3 * 0.1 + 1) = floor(16.13) = 16.
    /// </summary>
    int GetXP(int Lvl)
    {
        return Mathf.FloorToInt(0.02f * Lvl * Mathf.Pow(Lvl + 81, 1.3f) * 0.1f + 1);
    }

    /// <summary>
    /// Sums GetXP(i) for i from start up to level - 1, and returns 0 when level &lt;= start. For
    /// example, GetTotalXp(0, 2) = GetXP(0) + GetXP(1) = 1 + 1 = 2.
    /// </summary>
    int GetTotalXp(int start, int level)
    {
        int cost = 0;
        for (int i = start; i < level ; i++)
        {
           cost += GetXP(i);
        }
        
        return cost;
    }

    /// <summary>
    /// Accepts a step only when the planned level stays between the saved level and MAX_STAT_LVL,
    /// and when the whole new plan, from the current total to the new total, costs no more than
    /// Inventory.XP. Rejected steps still redraw.
    /// </summary>
    void Change(int i, int inc)
    {
        var obj = statObjects[i];
        int lvl = obj.statistic.Level + obj.increase + inc;
        if ((lvl >= 0) && (lvl >= obj.statistic.Level) && lvl <= MAX_STAT_LVL)
        {
            int xp = Inventory.XP;
            int before = GetTotalXp(GetTotalLVL(), GetTotalNewLVL() + inc);
            if (before > xp)
            {
                UpdateSlots();
                return;
            }
            
            obj.increase += inc;
            UpdateSlots();
            return;
        }
        
        UpdateSlots();
    }

    public void Apply()
    {
        // Cost is recomputed from the pending increases. If it exceeds Inventory.XP, nothing
        // changes.
        int before = GetTotalXp(GetTotalLVL(), GetTotalNewLVL());
        if (before > Inventory.XP) return;

        foreach (var o in statObjects)
        {
            // Rows hold stats taken from this same list, so with unique names the lookup by name
            // returns the very object the row shows.
            Stat s = statList.Find(x => x.Name == o.statistic.Name);
            s.Level += o.increase;
            o.increase = 0;
        }

        Inventory.Stats = statList;
        // Goes through the XP setter, which also animates XPDisplay when one exists.
        Inventory.XP -= before;
        Inventory.UpdateStats?.Invoke();
        UpdateSlots();
    }

    /// <summary>
    /// Colour for a change from one value to another: white when they are equal, red when the value
    /// drops, #00D1FF when it rises.
    /// </summary>
    private string GetCol(int one, int two)
    {
        string red = "red";
        string blue = "#00D1FF";
        string norm = "white";
        
        if (one == two)
            return norm;
        return one > two ? red : blue;
    }
}


/// <summary>
/// One menu row: its object, label, buttons, the Stat it shows, and the increase not yet applied.
/// The constructor takes the first two Buttons under the object as plus and then minus, so the
/// prefab's child order decides which button is which.
/// </summary>
class StatObject
{
    public GameObject obj;
    public TextMeshProUGUI tmp;

    public Button plus;
    public Button minus;

    public Stat statistic;
    public int increase;

    public StatObject(GameObject o)
    {
        obj = o;
        tmp = obj.GetComponentInChildren<TextMeshProUGUI>();
        var buts = obj.GetComponentsInChildren<Button>();
        plus = buts[0];
        minus = buts[1];
    }
}
