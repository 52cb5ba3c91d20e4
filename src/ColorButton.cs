/*
 * Colour button whose IsUnlocked setter hides the locked image when true and shows it when false.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ColorButton : MonoBehaviour
{
	public Button button;
    public Image lockedImage;

    public Image unlockedImage;
    [HideInInspector]
    private bool isUnlocked;
    public bool IsUnlocked { get { return isUnlocked; } set { isUnlocked = value; if (isUnlocked){lockedImage.gameObject.SetActive(false);}else{lockedImage.gameObject.SetActive(true);}} }
}
