/*
 * A horizontal scroll list that snaps to one item a screen (characters, accessories, music
 * disks), raising events when scrolling starts, goes on and ends, with the index of the target.
 *
 * The pages lie evenly along the ScrollRect's horizontal position, page i of `screens` at
 * i / (screens - 1). A drag of the list (or of the edge pads that widen its drag area) starts a
 * scroll; when it ends the list settles on the nearest page, or on the next one in the drag's
 * direction when the drag was a swipe that did not leave its page. While the list moves,
 * ScrollingEvent gets the page nearest to its position every frame; EndScrollingEvent gets the
 * page it settled on. SetSelectedID jumps to a page without raising any event.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class ScrollRectSnap : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public int screens;
    [Tooltip("How fast the list settles on its page")]
    public float snapSpeed = 10f;
    [Tooltip("A drag at least this long (pixels) that stays on its page turns to the next one")]
    public float swipeDistance = 50f;
    public Action<int> StartScrollingEvent = (i) => { };
    public Action<int> ScrollingEvent = (i) => { };
    public Action<int> EndScrollingEvent = (i) => { };

    private ScrollRect scrollRect;
    private int target;
    private bool snapping;
    private float dragStartX;

    public int Target
    {
        get { return target; }
    }

    private void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();
    }

    public void SetSelectedID(int id)
    {
        target = id;
        snapping = false;
        scrollRect.horizontalNormalizedPosition = PagePosition(id);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        snapping = false;
        dragStartX = eventData.position.x;
        StartScrollingEvent(target);
    }

    public void OnDrag(PointerEventData eventData)
    {
        ScrollingEvent(NearestPage());
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        int page = NearestPage();
        float moved = eventData.position.x - dragStartX;
        if (page == target && Mathf.Abs(moved) >= swipeDistance)
        {
            page += moved < 0 ? 1 : -1;
        }

        target = Mathf.Clamp(page, 0, Mathf.Max(0, screens - 1));
        snapping = true;
    }

    private void Update()
    {
        if (!snapping)
        {
            return;
        }

        float goal = PagePosition(target);
        float position = Mathf.Lerp(scrollRect.horizontalNormalizedPosition, goal, snapSpeed * Time.deltaTime);
        if (Mathf.Abs(goal - position) * Mathf.Max(1, screens - 1) < 0.01f)
        {
            position = goal;
            snapping = false;
        }

        scrollRect.horizontalNormalizedPosition = position;
        ScrollingEvent(NearestPage());
        if (!snapping)
        {
            EndScrollingEvent(target);
        }
    }

    private float PagePosition(int page)
    {
        return screens > 1 ? (float)page / (screens - 1) : 0f;
    }

    private int NearestPage()
    {
        return Mathf.Clamp(Mathf.RoundToInt(scrollRect.horizontalNormalizedPosition * (screens - 1)), 0, Mathf.Max(0, screens - 1));
    }
}
