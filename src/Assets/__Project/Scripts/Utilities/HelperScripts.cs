/*
 * Float rounding helpers, plus a key struct that names a track by map, stage and difficulty.
 */
using System;

public static class Elrinex
{
    /// <summary>
    /// Rounds to _decimal places and then to a whole number, both with Math.Round's default
    /// half-to-even rule: 2.496 becomes 2.5 and then 2, while 3.5 becomes 4.
    /// </summary>
    public static int Round(float value, int _decimal = 2)
    {
        value = (float)Math.Round(value, _decimal);
        return (int)Math.Round(value);
    }

    public static float RoundFloat(float value, int _decimal = 2)
    {
        return (float)Math.Round(value, _decimal);
    }

    public static class DataStructureConfig
    {
        public struct TrackIDKey
        {
            public Map_ID mapID;
            public Type_Stage typeStage;
            public Difficulty difficulty;
        }
    }
}
