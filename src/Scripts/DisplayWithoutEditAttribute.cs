/*
 * An empty marker attribute for fields. It carries no data.
 */
using UnityEngine;

public class DisplayWithoutEditAttribute : PropertyAttribute
{
}
