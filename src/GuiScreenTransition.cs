/*
 * Declares an empty Unity component; it attaches to a GameObject but adds no behavior.
 */
using UnityEngine;

public class GuiScreenTransition : MonoBehaviour {

}
