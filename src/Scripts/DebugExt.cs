/*
 * Collects generation durations, in seconds, in one static list that never shrinks.
 */
using System.Collections.Generic;

public static class DebugExt
{
    public static readonly List<float> GenerationTimes = new List<float>();

    public static void SaveTime(float seconds) => GenerationTimes.Add(seconds);
}
