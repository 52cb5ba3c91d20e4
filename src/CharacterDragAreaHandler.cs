/*
 * Forwards drags on this area to a HorizontalScrollSnap and, on release, hands over this
 * ScrollRect's velocity so the snap keeps the same momentum.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CharacterDragAreaHandler : MonoBehaviour,IDragHandler,IBeginDragHandler,IEndDragHandler {
    public HorizontalScrollSnap horizontalScrollSnap;

    ScrollRect sr;

    void Start() {
        sr = GetComponent<ScrollRect>();
    }

    public void OnBeginDrag(PointerEventData eventData) {
        horizontalScrollSnap.OnBeginDrag(eventData);
    }
    public void OnDrag(PointerEventData eventData) {
        horizontalScrollSnap.OnDrag(eventData);
    }
    public void OnEndDrag(PointerEventData eventData) {
        // Velocity is copied before OnEndDrag so the snap's ScrollRect can use it.
        horizontalScrollSnap.GetComponent<ScrollRect>().velocity = sr.velocity;

        horizontalScrollSnap.OnEndDrag(eventData);
    }
}
