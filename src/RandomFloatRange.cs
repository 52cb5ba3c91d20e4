/*
 * Extends System.Random with a float draw that maps NextDouble, which lies in [0, 1), linearly
 * onto the requested span: for 2 and 5 with a draw of 0.5 it returns 2 + 0.5 × 3 = 3.5.
 */
using System;

public static class RandomFloatRange
{
    /// <summary>
    /// Returns a random number within a specified range.
    /// </summary>
    /// <param name="random">The random calculator instance.</param>
    /// <param name="minValue">The inclusive minimum bound of the random number returned.</param>
    /// <param name="maxValue">The exclusive maximum bound of the random number returned. maxValue must be greater than; or equal to minValue.</param>
    /// <returns>number between minValue and maxValue. If minValue equals maxValue, minValue is returned.</returns>
    public static float Next(this Random random, float minValue, float maxValue)
    {
        return minValue + (float)random.NextDouble() * (maxValue - minValue);
    }
}
