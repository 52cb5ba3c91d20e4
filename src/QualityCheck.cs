/*
 * Base component that applies the current quality settings through UpdateQuality once in Start and
 * again on every onQualityChanged event, and unsubscribes when destroyed.
 */
using UnityEngine;

public abstract class QualityCheck : MonoBehaviour
{
    #region Fields

    private QualityManager qualityManager;

    #endregion

    #region Methods

    public abstract void UpdateQuality(QualitySettingsData qsd);

    protected virtual void Start()
    {
        qualityManager = QualityManager.Instance;

        // With no QualityManager, nothing subscribes and UpdateQuality is never called, so the
        // subclass keeps its current state.
        if (qualityManager == null)
        {
            Logger.LogWarning("QualityManager is null!");
            return;
        }
        qualityManager.onQualityChanged += OnQualityChanged;
        UpdateQuality(qualityManager.GetQuality());
    }

    /// <summary>
    /// The passed settings are ignored and the manager's current quality is read again.
    /// </summary>
    private void OnQualityChanged(QualitySettingsData qualitySettingsData)
    {
        UpdateQuality(qualityManager.GetQuality());
    }

    private void OnDestroy()
    {
        if (qualityManager != null)
            qualityManager.onQualityChanged -= OnQualityChanged;
    }

    #endregion
}
