/*
 * Tree is a DestructableEntity subclass that declares no members of its own.
 */
using Fusion;
using UnityEngine;
using UnityEngine.Tilemaps;

public class Tree : DestructableEntity
{

}
