/*
 * Reference-counted waiting popup. StartWait opens it on the first request and EndWait closes it
 * when the count returns to zero. RunCoroutineWithWaitingPopup runs a coroutine behind the popup,
 * opening it if needed, and ends the wait when the coroutine finishes.
 */
using System.Collections;
using System.Collections.Generic;
using ALLETOR.GuiManager;

public class WaitPopup : GiuPanel
{
    public static string WAIT_FOR_ROUTINE = "WAIT_FOR_ROUTINE";

    /// <summary>
    /// Shared across all callers; every StartWait needs a matching EndWait, or the popup stays
    /// open.
    /// </summary>
    static int waitCount = 0;

    static WaitPopup instance;

    public static void StartWait()
    {
        if (waitCount == 0)
        {
            GuiPanelManager.Instance.OpenPopup("WaitPopup");
        }

        waitCount++;
    }

    public static void EndWait()
    {
        waitCount--;

        if (waitCount == 0)
        {
            GuiPanelManager.Instance.ClosePopup("WaitPopup");
        }
    }

    public static void RunCoroutineWithWaitingPopup(System.Func<IEnumerator> coroutine)
    {
        GuiPanelManager.Instance.StartCoroutine(WaitAndStart(coroutine));
    }

    /// <summary>
    /// Waits one frame, then either opens the popup with the coroutine in its message or, if one is
    /// already open, runs the coroutine on that instance.
    /// </summary>
    static IEnumerator WaitAndStart(System.Func<IEnumerator> coroutine)
    {
        yield return null;
        if (instance == null)
        {
            Dictionary<object, object> messages = new Dictionary<object, object>();
            messages[WAIT_FOR_ROUTINE] = coroutine;
            GuiPanelManager.Instance.OpenPopup("WaitPopup", messages);
        }
        else
        {
            instance.StartCoroutine(instance.RunRoutineAndClose(coroutine));
        }
    }

    protected internal override void OnOpened(Dictionary<object, object> messages = null)
    {
        base.OnOpened(messages);

        instance = this;

        if (messages != null)
        {
            System.Func<IEnumerator> routineToRun = messages[WAIT_FOR_ROUTINE] as System.Func<IEnumerator>;

            StartCoroutine(RunRoutineAndCloseWithoutStart(routineToRun));
        }
    }

    IEnumerator RunRoutineAndCloseWithoutStart(System.Func<IEnumerator> routineToRun)
    {
        // Only the count is raised, because the popup is already open when this runs from
        // OnOpened.
        waitCount++;
        yield return StartCoroutine(routineToRun());
        EndWait();
    }

    IEnumerator RunRoutineAndClose(System.Func<IEnumerator> routineToRun)
    {
        StartWait();
        yield return StartCoroutine(routineToRun());
        EndWait();
    }

    protected internal override void OnWillClosed(string id)
    {
        base.OnWillClosed(id);

        // Cleared so WaitAndStart opens a fresh popup instead of using a closed one.
        instance = null;
    }
}
