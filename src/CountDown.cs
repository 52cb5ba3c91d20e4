/*
 * Runs a seconds countdown in real time as a coroutine. It calls OnTick with the remaining seconds
 * once per second and calls OnCountDownFinished when the count reaches zero. Setting paused holds
 * the count before its next tick.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CountDown : MonoBehaviour {
   public Action OnCountDownFinished = () => { };
   public Action<int> OnTick = (a) => { };
   public bool paused;

   public void FinalCountdown(int seconds) {
      StopAllCoroutines();
      StartCoroutine(Count(seconds));
   }

   public void StopCountdown() {
      StopAllCoroutines();
      OnCountDownFinished = () => { };
      OnTick = (a) => { };
   }

   /// <summary>
   /// FinalCountdown(3) ticks 3, 2 and 1 one real second apart, then finishes; a count of zero or
   /// less finishes at once.
   /// </summary>
   private IEnumerator Count(int seconds) {
      while (seconds > 0) {
         while (paused) {
            yield return null;
         }
         OnTick(seconds);
         yield return new WaitForSecondsRealtime(1f);
         seconds--;
      }

      OnCountDownFinished();
   }

   internal void Pause() {
      paused = true;
   }

   internal void Resume() {
      paused = false;
   }
}
