/*
 * Drives a dropped item pickup. It is given an item and amount, hops with a tween before its
 * trigger is enabled, and on contact with the local player it adds itself to the inventory,
 * shrinks and despawns.
 */
using System;
using DG.Tweening;
using Fusion;
using TMPro;
using UnityEngine;
using Random = UnityEngine.Random;

public class ItemScript : Entity
{
    Rigidbody2D rb;
    Collider2D col;
    Tween move;

    public ItemObj item;
    public int amount;

    bool initialized;
    bool pickedUp;

    public void Init()
    {
        initialized = true;
        sr = GetComponentInChildren<SpriteRenderer>();
        rb = GetComponent<Rigidbody2D>();

        col = GetComponent<Collider2D>();
        // The collider stays off until something enables it, such as the landing at the end of
        // JumpInTheAir.
        col.enabled = false;
        sr.sprite = null;
    }

    public void JumpInTheAir()
    {
        // The same sideways offset feeds both legs: first up 0.6 with an offset in -0.5 to 0.5,
        // then down 0.55 to 0.95 with a quarter of that offset.
        var toMove = Random.Range(-0.5f, 0.5f);
        move = rb.DOMove(rb.position + new Vector2(toMove, 0.6f), 0.3f);
        move.SetEase(Ease.OutCirc);
        move.onComplete += () =>
        {
            move = rb.DOMove(rb.position + new Vector2(toMove / 4, Random.Range(-0.55f, -0.95f)), 0.2f);
            move.SetEase(Ease.InCirc);
            move.onComplete += () => col.enabled = true;
        };
    }
    public void UpdateItem(ItemSlot _item)
    {
        if(!initialized) Init();
        item = _item.item;
        amount = _item.amount;
        sr.sprite = item.sprite;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (!pickedUp && collision.TryGetComponent(out Player player) && player == Player.Instance)
        {
            // Set before the tweens, so repeated trigger hits during the shrink add the item only
            // once.
            pickedUp = true;
            move.Kill(false);
            Inventory.PickupItem(new ItemSlot(item, amount));
            var t = transform.DOScale(0f, 0.2f);
            t.onComplete += () =>
            {
                transform.DOKill(false);
                GameStarter.Instance.runner.Despawn(GetComponent<NetworkObject>());
            };
        }
    }
}
