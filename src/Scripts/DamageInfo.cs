/*
 * Holds serializable damage data: an amount, a knockback direction and strength, freeze and burn
 * flags, and default entity stats.
 */
using System;
using Fusion;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class DamageInfo
{
    public int damage;

    [Header("Knock")]
    [DisplayWithoutEdit] public Vector2 dir;
    public float knockStrength = 1.4f;

    [Header("Mods")]
    public bool freeze;
    public bool burn;

    /// <summary>
    /// Copies every field, so changing the copy leaves the source untouched.
    /// </summary>
    public DamageInfo(DamageInfo d)
    {
        damage = d.damage;
        dir = d.dir;
        knockStrength = d.knockStrength;
        freeze = d.freeze;
        burn = d.burn;
    }    
    public DamageInfo() { }
}

[Serializable]
public class EntityData 
{
    public int Health = 200;
    public int Balance = 100;
    public int Defence = 25;
}
