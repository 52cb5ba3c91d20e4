/*
 * Extension methods that shuffle a list in place with the Fisher–Yates algorithm, drawing either
 * from a supplied System.Random, which is reproducible with a fixed seed, or from Unity's global
 * generator.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
 
public static class ListShuffler  {
    public static void Shuffle<T>(this IList<T> list, System.Random random)  
    {
        int n = list.Count;  
        while (n > 1)   
        {  
            n--;  
            // k covers 0..n inclusive, so an element may stay in place; with 3 items, n=2 picks k
            // in 0..2, then n=1 picks k in 0..1.
            int k = random.Next(n + 1);  
            T value = list[k];  
            list[k] = list[n];  
            list[n] = value;  
        }  
    }

    public static void Shuffle<T>(this IList<T> list)  
    {  
        int n = list.Count;  
        while (n > 1)   
        {  
            n--;  
            // Range with int arguments excludes the maximum, so n+1 makes n reachable, matching
            // the overload above.
            int k = UnityEngine.Random.Range(0, n+1);  
            T value = list[k];  
            list[k] = list[n];  
            list[n] = value;  
        }  
    }
 
}
