/*
 * The networked base class for entities. It gives subclasses a sprite renderer field.
 */
using Fusion;
using UnityEngine;

public class Entity : NetworkBehaviour
{
    protected SpriteRenderer sr;
}
