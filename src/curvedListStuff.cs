/*
 * Renders a camera into a RenderTexture sized to this UI element, shows that texture in the
 * element's RawImage, and asks the camera's CurvedListRawImage component to draw into the image
 * every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class curvedListStuff : MonoBehaviour
{
    public Camera camera;
    
    private CurvedListRawImage raw;
    private RawImage img;

    void Start()
    {
	raw = camera.GetComponent<CurvedListRawImage>();

	RectTransform r = GetComponent<RectTransform> ();
	Canvas c = GetComponentInParent<CanvasScaler> ().GetComponent<Canvas>();
		
        // The rect size is in canvas units, so it is scaled to pixels: a 400 by 300 rect at a
        // scale factor of 2 gives an 800 by 600 texture with a 24-bit depth buffer.
        int RTWidth = Mathf.RoundToInt(r.rect.width * c.scaleFactor);
        int RTHeight = Mathf.RoundToInt(r.rect.height * c.scaleFactor);	
        RenderTexture tex = new RenderTexture(RTWidth, RTHeight, 24, RenderTextureFormat.Default, RenderTextureReadWrite.Default);
        tex.Create();
        
        img = GetComponent<RawImage>();
        img.texture = tex;

        camera.targetTexture = tex;
        img.color = Color.white;
    }

    void Update()
    {
	if ( raw != null ) {
		raw.Render (img);
	}
    }

    /// <summary>
    /// Releases the texture the camera renders into; any exception is caught and only logged.
    /// </summary>
    void OnDestroy()
    {
        try {
            camera.targetTexture.Release();
        } catch {
	Logger.Log("CurvedListStuff. OnDestroy. Error.");
        }
    }

    
}
