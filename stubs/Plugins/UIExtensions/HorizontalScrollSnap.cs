/*
 * Stand-in for the UI Extensions scroll snap: the ScrollRect content holds one page a child; a
 * drag moves the content, and at the end of the drag it snaps to the nearest page (or the next one
 * when the drag was fast enough).
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions
{
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollSnapBase : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// StartingScreen is never read in this stub, so paging starts at page 0; the UI Extensions
        /// class opens on that screen.
        /// </summary>
        public int StartingScreen;
        public float PageStep = 1f;
        public float SwipeVelocityThreshold = 200f;
        public int CurrentPage { get; protected set; }
        protected Vector2 dragStart;
        protected Vector2 contentStart;

        protected ScrollRect Scroll
        {
            get { return GetComponent<ScrollRect>(); }
        }

        protected int PageCount
        {
            get { return Scroll.content == null ? 0 : Scroll.content.childCount; }
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            dragStart = eventData.position;
            contentStart = Scroll.content != null ? Scroll.content.anchoredPosition : Vector2.zero;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (Scroll.content != null) Scroll.content.anchoredPosition = contentStart + new Vector2(eventData.position.x - dragStart.x, 0);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            float moved = eventData.position.x - dragStart.x;
            int page = CurrentPage;
            if (Math.Abs(Scroll.velocity.x) > SwipeVelocityThreshold || Math.Abs(moved) > PageWidth / 2f) page += moved < 0 ? 1 : -1;
            GoToScreen(page);
        }

        protected float PageWidth
        {
            get { return Scroll.content != null && Scroll.content.childCount > 0 ? ((RectTransform)Scroll.content.GetChild(0)).sizeDelta.x * PageStep : 1f; }
        }

        public void GoToScreen(int page)
        {
            // The content jumps to the page at once in this stub; the UI Extensions scroll snap
            // moves it there over the following frames.
            CurrentPage = Mathf.Clamp(page, 0, Math.Max(0, PageCount - 1));
            if (Scroll.content != null) Scroll.content.anchoredPosition = new Vector2(-CurrentPage * PageWidth, Scroll.content.anchoredPosition.y);
            Scroll.velocity = Vector2.zero;
        }
    }

    public class HorizontalScrollSnap : ScrollSnapBase
    {
    }
}
