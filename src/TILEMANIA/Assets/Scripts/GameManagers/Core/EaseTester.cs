/*
 * Every physics step, it plots EaseMethods.OutSine onto a LineRenderer as 500 points for visual
 * inspection.
 */
using UnityEngine;

public class EaseTester : MonoBehaviour
{
    public LineRenderer lr;
    int points = 500;
    private void FixedUpdate()
    {
        lr.positionCount = points;
        Vector3[] positions = new Vector3[points];

        for (int i = 0; i < points; i++)
        {
            // x is the index, the ease input is 0.2 per step (i = 5 gives 1.0), and y is scaled by
            // 55.
            positions[i] = new Vector2(i, EaseMethods.OutSine(0.2f * i) * 55f);
        }
        lr.SetPositions(positions);
    }
}
