/*
 * Sine ease-out: 0 maps to 0, 0.5 maps to about 0.707, and 1 maps to 1.
 */
using UnityEngine;

public static class EaseMethods
{
    public static float OutSine(float x) => Mathf.Sin(x * Mathf.PI / 2);
}
