/*
 * Splits the editor screen into horizontal camera bands stacked from the bottom, with one
 * ScrollEntry per divider. Each ViewPortScrollbar registers itself in Start with its height as a
 * fraction of the screen. Refresh makes each entry's cameras start at its factor and reach the
 * next entry's factor, or the top for the last entry. OnScroll refuses any move that puts the
 * factors out of ascending order, and layout actions set four factors at once. The band between
 * the third and fourth entries also sizes the property panel and vertical scroller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ViewPortController : MonoBehaviour
{
    [System.Serializable]
    public class ScrollEntry
    {
        public ViewPortScrollbar scroller;
        public float factor;

        [Tooltip("EZ A KAMERA AZ ADOTT SCROLL ALATT VAN!!!!!!!")]
        public List<Camera> cam = new List<Camera>();
    }

    /// <summary>
    /// Layout names compared with the otherData of a ChangeLayout editor action.
    /// </summary>
    public const string LAYOUT_2D = "LAYOUT_2D";
    public const string LAYOUT_3D = "LAYOUT_3D";
    public const string LAYOUT_CURVY = "LAYOUT_CURVY";

    /// <summary>
    /// Filled by ViewPortScrollbar.Start, which inserts entries in layer order.
    /// </summary>
    [HideInInspector] public List<ScrollEntry> scrollbars;
    public RectTransform propertyPanel;
    public RectTransform verticalScroller;

    /// <summary>
    /// Snapshot of the registered entries taken in Start; Initialize rebuilds scrollbars from it.
    /// The copy shares the same ScrollEntry objects, so factor changes carry over.
    /// </summary>
    List<ScrollEntry> defaultScrollbars;

    public void Initialize()
    {
        scrollbars = new List<ScrollEntry>(defaultScrollbars);
        LevelEditorMainGuiController.Instance.FindCams();
        // Each CameraWindow's layer picks the entry it joins, so every layer must be a valid index
        // into scrollbars.
        List<CameraWindow> cameras = new List<CameraWindow>(FindObjectsOfType<CameraWindow>());
        foreach (var scr in scrollbars)
        {
            // Camera lists are replaced, dropping cameras gathered by an earlier Initialize.
            scr.cam = new List<Camera>();
        }
        for (int i = 0; i < cameras.Count; i++)
        {
            scrollbars[cameras[i].layer].cam.Add(cameras[i].gameObject.GetComponent<Camera>());
        }

        // Pins the first divider at factor 0 so the lowest band starts at the screen's bottom
        // edge.
        scrollbars[0].scroller.StickToBottom();
        Refresh();
    }

    IEnumerator Start()
    {
        // Waiting two frames lets the scrollbars' Start methods insert their entries before the
        // list is copied.
        yield return null;
        yield return null;
        defaultScrollbars = new List<ScrollEntry>(scrollbars);
        Initialize();
        // Each time the 3D editor reports it is initialized, Initialize runs again and rescans the
        // CameraWindow objects.
        Level3DEditorController.Instance.onInitialized += OnLevel3DEditorInitialized;
        LevelEditorInputManager.Instance.onEditorActionActivatedWithOtherdata += OnEditorActionActivated;
    }

    void OnLevel3DEditorInitialized()
    {
        Initialize();
    }

    void OnEditorActionActivated(LevelEditorActionType action, string otherData)
    {
        if (action == LevelEditorActionType.ChangeLayout)
        {
            switch (otherData)
            {
                // Each layout's values ascend by index, so the result passes Overlap; the order of
                // the assignments does not matter.
                case LAYOUT_2D:
                    scrollbars[0].factor = 0f;
                    scrollbars[2].factor = 0.0792752f;
                    scrollbars[1].factor = 0.0339750817f;
                    scrollbars[3].factor = 0.8138021f;
                    break;
                case LAYOUT_3D:
                    scrollbars[0].factor = 0f;
                    scrollbars[1].factor = 0.0339750817f;
                    scrollbars[2].factor = 0.6511891f;
                    scrollbars[3].factor = 0.8138021f;
                    break;
                case LAYOUT_CURVY:
                    scrollbars[0].factor = 0f;
                    scrollbars[1].factor = 0.414496f;
                    scrollbars[2].factor = 0.7678369f;
                    scrollbars[3].factor = 0.8138021f;
                    break;
            }
            // Passing true also moves each scrollbar handle to its new factor, for entries that
            // have cameras.
            Refresh(true);
        }
    }

    public bool OnScroll(float factor, int layer)
    {
        // If the factors are already out of order, every move is refused.
        if (Overlap())
            return false;
        float oldVal = scrollbars[layer].factor;
        scrollbars[layer].factor = factor;
        // Example: with factors 0, 0.03, 0.65 and 0.81, moving entry 2 to 0.9 puts it above 0.81,
        // so the old value is restored and false makes the scrollbar stay put.
        if (Overlap())
        {
            scrollbars[layer].factor = oldVal;
            return false;
        }
        Refresh();
        return true;
    }

    bool Overlap()
    {
        // Equal neighbouring factors pass, which gives a band of zero height.
        for (int i = 1; i < scrollbars.Count; i++)
        {
            if (scrollbars[i - 1].factor > scrollbars[i].factor)
                return true;
        }
        return false;
    }

    void Refresh(bool forceOnVisuals = false)
    {
        for (int i = 0; i < scrollbars.Count; i++)
        {
            for (int j = 0; j < scrollbars[i].cam.Count; j++)
            {
                if (scrollbars[i].cam == null) return;
                Rect rect = scrollbars[i].cam[j].rect;
                rect.y = scrollbars[i].factor;
                if ((i + 1) < scrollbars.Count)
                {
                    // Example: factors 0.65 and 0.81 give the band of entry 2 a height of 0.16 of
                    // the screen.
                    rect.height = Mathf.Abs(scrollbars[i].factor - scrollbars[i + 1].factor);
                }
                else
                {
                    rect.height = Mathf.Abs(1f - scrollbars[i].factor);
                }
                scrollbars[i].cam[j].rect = rect;

                //fix aspect ratio for 3d window
                if (scrollbars[i].cam[j].GetComponent<CameraWindow>().module == SelectedModule.Editor3D)
                {
                    var r = scrollbars[i].cam[j].rect;
                    // Sets the width to keep the view3Dwidth to view3Dheight ratio. Example: on a
                    // 1920x1080 screen, a 0.5 band and a 16:9 view give 540 / 9 * 16 = 960 pixels,
                    // a width of 0.5.
                    float newWidth = (Screen.height * r.height) / LevelEditorMainGuiController.Instance.view3Dheight * LevelEditorMainGuiController.Instance.view3Dwidth;
                    r.width = newWidth / Screen.width;
                    scrollbars[i].cam[j].rect = r;
                }

                if (forceOnVisuals)
                    scrollbars[i].scroller.RefreshPositionFromFactor(scrollbars[i].factor);
            }
        }

        /// resize property panel
        if (scrollbars.Count > 3)
        {
            // Example: on a 1080-pixel screen with factors 0.65 and 0.81, top is 702, bottom 874.8
            // and size 172.8 pixels.
            float top = scrollbars[2].factor * Screen.height;
            float bottom = scrollbars[3].factor * Screen.height;
            float size = bottom - top;
            AnchorBetween(top, bottom, size, propertyPanel);
            AnchorBetween(top, bottom, size, verticalScroller);
        }
    }

    void AnchorBetween(float top, float bottom, float size, RectTransform rect)
    {
        Vector2 sizeDelta = rect.sizeDelta;
        // Pixels become canvas units through the first scrollbar's scale factor, which is set in
        // that scrollbar's Start.
        sizeDelta.y = size / scrollbars[0].scroller.scaleFactor;
        rect.sizeDelta = sizeDelta;

        Vector2 pos = rect.anchoredPosition;
        pos.y = top / scrollbars[0].scroller.scaleFactor;
        rect.anchoredPosition = pos;
    }
}

/// <summary>
/// A draggable horizontal divider that reports its height fraction to ViewPortController and moves
/// only when the controller accepts the new value.
/// </summary>
public class ViewPortScrollbar : MonoBehaviour, IDragHandler
{
    /// <summary>
    /// When false, drags are ignored, but layouts and Refresh still move the handle.
    /// </summary>
    [SerializeField] bool draggable = true;
    public int layer;
    ViewPortController controller;

    [SerializeField, HideInInspector] RectTransform rect;
    [HideInInspector] public float scaleFactor;
    Canvas canvas;

    public void OnDrag(PointerEventData eventData)
    {
        if (!draggable) return;
        // Example: a pointer at y 540 on a 1080-pixel screen gives factor 0.5.
        float factor = eventData.position.y / Screen.height;

        if (!controller.OnScroll(factor, layer))
            return;

        Vector3 pos = rect.anchoredPosition;
        pos.y = eventData.position.y / scaleFactor;
        rect.anchoredPosition = pos;
    }

    public void RefreshPositionFromFactor(float factor)
    {
        Vector3 pos = rect.anchoredPosition;
        pos.y = factor * Screen.height / scaleFactor;
        rect.anchoredPosition = pos;
    }

    public void StickToBottom()
    {
        Vector3 pos = rect.anchoredPosition;
        pos.y = 0f + Screen.height / scaleFactor;
        rect.anchoredPosition = pos;
        controller.OnScroll(0f, layer);
    }

    void Update()
    {
        // Kept current each frame so pixel-to-canvas conversions follow changes to the canvas
        // scale.
        scaleFactor = canvas.scaleFactor;
    }

	void Start ()
    {
        rect = GetComponent<RectTransform>();
        scaleFactor = GetComponentInParent<Canvas>().scaleFactor;
        // Turns the starting canvas position back into a screen-height fraction, the inverse of
        // RefreshPositionFromFactor.
        float factor = rect.anchoredPosition.y * scaleFactor / Screen.height;
        canvas = GetComponentInParent<Canvas>();
        controller = GetComponentInParent<ViewPortController>();
        ViewPortController.ScrollEntry scrEntry = new ViewPortController.ScrollEntry();
        scrEntry.factor = factor;
        scrEntry.scroller = this;
        // The entries stay in layer order whichever scrollbar starts first.
        int index = controller.scrollbars.FindIndex(e => e.scroller.layer > layer);
        // FindIndex gives -1 when no registered entry has a higher layer, so the new entry goes at
        // the end.
        if (index < 0)
            index = controller.scrollbars.Count;
        controller.scrollbars.Insert(index, scrEntry);
        // The insertion index is passed rather than layer, because the two can differ until every
        // scrollbar has registered.
        controller.OnScroll(factor, index);
    }
}
