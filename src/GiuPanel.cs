/*
 * Base panel that points the audio listener at a camera before each opening. If the panel has its
 * own camera, it also applies its sound distance scale.
 */
using System;
using LitJson;
using ALLETOR.GuiManager;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class GiuPanel : GuiAnimatorControlledByPanel {
   [SerializeField] protected GameObject audioListenerCamera;

   /// <summary>
   /// With no serialized camera it falls back to the last camera recorded by the manager, then to
   /// the GUI camera. With a serialized camera it records that camera as the last one.
   /// </summary>
   public GameObject AudioListenerCamera {
      get {
         if (audioListenerCamera == null) {
            if (AudioListenerManager.Instance.lastAudioListenerCamera != null) {
               return AudioListenerManager.Instance.lastAudioListenerCamera;
            } else {
               return GuiCamera.Instance.guiCamera.gameObject;
            }
         } else {
            AudioListenerManager.Instance.lastAudioListenerCamera = audioListenerCamera;
            return audioListenerCamera;
         }
      }
   }

   protected virtual void Awake() {
      onPreOpenedAction.AddListener(() => { SetupAudioListener(); });
   }

   private void SetupAudioListener() {
      AudioListenerManager audioListenerManager = AudioListenerManager.Instance;
      if (audioListenerManager != null) {
         audioListenerManager.SetTargetCam(AudioListenerCamera);
      }

      AudioDatabase audioDatabase = AudioDatabase.Instance;
      if (audioDatabase != null && audioListenerCamera != null) {
         audioDatabase.soundDistanceScale = audioDistanceScale;
      }
   }

   public float audioDistanceScale = 5;
}
