/*
 * A draggable vertical divider that splits the screen between the 2D editor camera on the left and
 * a property panel on the right. A drag sets the camera's viewport width to the pointer's fraction
 * of the screen width and resizes the panel to fill the rest. It also moves the divider to the
 * pointer, turning screen pixels into canvas units by dividing by the canvas scale factor.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class ProprtyScroll : MonoBehaviour, IDragHandler
{
    [SerializeField] Camera cam;
    [SerializeField] RectTransform property;
    RectTransform rect;
    [SerializeField, HideInInspector] float scaleFactor;

    Canvas canvas;

    IEnumerator Start()
    {
        canvas = GetComponentInParent<Canvas>();
        yield return null;
        rect = GetComponent<RectTransform>();
        LevelEditorMainGuiController.Instance.FindCams();
        cam = LevelEditorMainGuiController.Instance.moduleCams[SelectedModule.Editor2D];
        scaleFactor = canvas.scaleFactor;
        // This always comes to 0.8, so the first split gives the camera 80% of the width and the
        // panel 20%.
        float factor = (Screen.width * 0.8f) / Screen.width;
        Rect camRect = cam.rect;
        camRect.width = factor;
        cam.rect = camRect;

        Vector2 size = property.sizeDelta;
        // Example: on a 1920-pixel-wide screen with scale factor 1.5, the panel becomes 0.2 * 1920
        // / 1.5 = 256 canvas units wide.
        size.x = (1f - factor) * Screen.width / scaleFactor;
        property.sizeDelta = size;

        Vector3 pos = rect.anchoredPosition;
        pos.x = (Screen.width * 0.8f) / scaleFactor;
        rect.anchoredPosition = pos;
    }

    private void Update()
    {
        // Kept current each frame so drags use the canvas scale in effect at that moment.
        scaleFactor = canvas.scaleFactor;
    }

    public void OnDrag(PointerEventData eventData)
    {
        float factor = eventData.position.x / Screen.width;
        Rect camRect = cam.rect;
        camRect.width = factor;
        cam.rect = camRect;

        Vector2 size = property.sizeDelta;
        size.x = (1f - factor) * Screen.width / scaleFactor;
        property.sizeDelta = size;

        Vector3 pos = rect.anchoredPosition;
        pos.x = eventData.position.x / scaleFactor;
        rect.anchoredPosition = pos;
    }
}
