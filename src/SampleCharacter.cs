/*
 * Wraps a display character model with its id, rarity, unlock state, animator and audio events.
 * Initialize records the starting yaw that RotateBackToOrigin turns the model back toward.
 * Deselecting starts that rotation, and selecting does nothing here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class SampleCharacter : MonoBehaviour
{
    [HideInInspector]
    public CharacterId id;
    [HideInInspector]
    public Animator animator;
    public List<PrefabDatabase.BallUnlokcedBy> unlockedByList;
    public List<GameObject> unlockedByButtonList;
    public List<CallAudioEvent> callAudioEventList;
    public Action<CharacterId> onCreatedCharacter = (a) => { };
    public GameObject colorPicker;
    public Action<CharacterId> onSelected = (a) => { };
    public Rarity rarity;
    public bool isUnlocked;

    private Coroutine rotateCo;
    private float originYaw;

    public void Initialize()
    {
        onCreatedCharacter = (a) => { };
        // The yaw read here is the target for RotateBackToOrigin, which compares against 0 if it
        // runs before this.
        originYaw = gameObject.transform.localRotation.eulerAngles.y;
        animator = GetComponent<Animator>();
        callAudioEventList = new List<CallAudioEvent>(GetComponentsInChildren<CallAudioEvent>());
    }

    /// <summary>
    /// Only false has an effect: each call starts a new rotate-back coroutine, and rotateCo keeps
    /// the latest one.
    /// </summary>
    public void Selected(bool value)
    {
        if (!value)
        {
            rotateCo = StartCoroutine(RotateBackToOrigin());
        }
    }

    public void ShowColorPickerAndUnlockedByButtons(bool value)
    {
        if (unlockedByButtonList != null)
        {
            for (int i = 0; i < unlockedByButtonList.Count; i++)
            {
                unlockedByButtonList[i].SetActive(value);
            }
        }
    }

    /// <summary>
    /// Turns one degree per frame toward originYaw until the gap is within 5 degrees. For example,
    /// from 90 to 0 it turns -1 per frame. From 270 to 0, the gap of 270 exceeds 180, so it turns
    /// +1 per frame and wraps past 360.
    /// </summary>
    public IEnumerator RotateBackToOrigin()
    {
        float currentYaw = gameObject.transform.localRotation.eulerAngles.y;
        Vector3 rotV;
        if (Mathf.Abs(currentYaw - originYaw) > 180 || (currentYaw - originYaw) < 0)
        {
            rotV = new Vector3(0, 1, 0);
        }
        else
        {
            rotV = new Vector3(0, -1, 0);
        }
        while (Mathf.Abs(currentYaw - originYaw) > 5)
        {
            // The yaw is read before this frame's turn, so the loop test uses the angle from one
            // step earlier.
            currentYaw = gameObject.transform.localRotation.eulerAngles.y;

            gameObject.transform.Rotate(rotV);
            yield return null;
        }
    }

    public void OnSelect(BaseEventData eventData)
    {
        onSelected(id);
    }
}
