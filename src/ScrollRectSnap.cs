using System;
using UnityEngine;

/*
 * A horizontal scroll list that snaps to one item a screen (characters, accessories, music
 * disks), raising events when scrolling starts, goes on and ends, with the index of the target.
 */
public class ScrollRectSnap : MonoBehaviour
{
    public int screens;
    public Action<int> StartScrollingEvent = (i) => { };
    public Action<int> ScrollingEvent = (i) => { };
    public Action<int> EndScrollingEvent = (i) => { };

    public int Target
    {
        get { throw new NotImplementedException(); }
    }

    public void SetSelectedID(int id)
    {
        throw new NotImplementedException();
    }
}
