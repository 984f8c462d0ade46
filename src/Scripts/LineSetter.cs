/*
 * Draws a line through the world positions of the parent's descendant transforms.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LineSetter : MonoBehaviour
{
    LineRenderer lr;
    void Start()
    {
        lr = GetComponent<LineRenderer>();

        // The parent itself comes first in this list, and the first two entries are left out of
        // the line.
        var list = transform.parent.GetComponentsInChildren<Transform>().ToList();
        list.RemoveAt(0);
        list.RemoveAt(0);

        lr.positionCount = list.Count;

        List<Vector3> positions = new List<Vector3>();

        list.ForEach(x => positions.Add(x.position));

        lr.SetPositions(positions.ToArray());
    }
}
