/*
 * Holds a button list that Awake resets to empty, discarding any buttons assigned in the
 * Inspector.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ColorPickerForCharacter : MonoBehaviour
{
    public List<Button> colorbuttonList;
    void Awake()
    {
        colorbuttonList = new List<Button>();
    }
}
