/*
 * Tracks HP. HealToFull sets it to data.Health and requires HealthBarScript.Instance to exist.
 */
using UnityEngine;

public class PlayerHealth : MonoBehaviour
{
    public EntityData data = new EntityData();
    public int hp;

    public void Init(Player _player)
    {
        HealToFull();
    }

    public void HealToFull()
    {
        hp = data.Health;
        HealthBarScript.Instance.UpdateHP(hp, data.Health);
    }
}
