using UnityEngine;

public class PlayerHealth : MonoBehaviour
{
    public EntityData data = new EntityData();
    public int hp;
    Player player;

    public void Init(Player _player)
    {
        player = _player;
        HealToFull();
    }

    public void HealToFull()
    {
        hp = data.Health;
        HealthBarScript.Instance.UpdateHP(hp, data.Health);
    }
}
