/*
 * Turns blurring of a CurvedListRawImage on or off from showBlur, and the image is fetched before
 * base.Start applies the first setting.
 */
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class QualityCheckBlur : QualityCheck
{
    private CurvedListRawImage curvedListRawImage;

    protected override void Start()
    {
        curvedListRawImage = GetComponent<CurvedListRawImage>();
        base.Start();
    }

    public override void UpdateQuality(QualitySettingsData qsd)
    {
        curvedListRawImage.needToBlur = qsd.showBlur;
    }
}
