/*
 * Renders the attached camera into its target texture after clearing it to clearColor, then
 * optionally applies a blur into the RawImage's RenderTexture. The blur runs shader pass 1 into a
 * full-size copy and downsamples that copy to downSampleRate. It then runs horizontal and vertical
 * pass-0 passes blurIterations times, ping-ponging between two small textures. Pass 2 finally
 * combines the full-size copy with the blurred result, which is bound as _Blurred. The previously
 * active RenderTexture is restored afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurvedListRawImage : MonoBehaviour
{
    public Color clearColor = new Color(0.227451f, 0.227451f, 0.227451f, 0f);
    public Material material;
    public bool needToBlur = true;

    private Camera cam;
    private int idDir;

    private int idBlurred;
    private int blurIterations = 2;
    private float downSampleRate = .2f;
    private RenderTexture temp;
    private RenderTexture downSampled1;
    private RenderTexture downSampled2;

    private void Awake()
    {
        cam = GetComponent<Camera>();
        idDir = Shader.PropertyToID("_Dir");
        idBlurred = Shader.PropertyToID("_Blurred");
    }
    public void Render(RawImage destination)
    {
        // The destination must hold a RenderTexture. Any other texture type gives null here.
        RenderTexture renderTex = destination.texture as RenderTexture;
        var previousActive = RenderTexture.active;

        RenderTexture.active = cam.targetTexture;
        GL.Clear(true, true, clearColor);

        cam.Render();

        if (needToBlur)
        {
            // The work textures are created once, sized from the first destination. A later
            // destination of a different size still uses these first sizes.
            if (temp == null)
            {
                temp = new RenderTexture(renderTex.width, renderTex.height, renderTex.depth, renderTex.format);
                // At the 0.2 rate, a 1000×500 destination gives 200×100 downsampled textures.
                downSampled1 = new RenderTexture(Mathf.RoundToInt(renderTex.width * downSampleRate), Mathf.RoundToInt(renderTex.height * downSampleRate), renderTex.depth, renderTex.format);
                downSampled2 = new RenderTexture(Mathf.RoundToInt(renderTex.width * downSampleRate), Mathf.RoundToInt(renderTex.height * downSampleRate), renderTex.depth, renderTex.format);
            }

            temp.DiscardContents();
            Graphics.Blit(renderTex, temp, material, 1);
            // The destination is discarded before the final pass, which is the only one that
            // writes back into it.
            renderTex.DiscardContents();

            downSampled1.DiscardContents();
            Graphics.Blit(temp, downSampled1);
            for (int i = 0; i < blurIterations; i++)
            {
                // _Dir switches pass 0 between horizontal (1,0) and vertical (0,1). Each iteration
                // ends with the result in downSampled1.
                material.SetVector(idDir, new Vector4(1, 0, 0, 0));
                Graphics.Blit(downSampled1, downSampled2, material, 0);
                downSampled1.DiscardContents();
                material.SetVector(idDir, new Vector4(0, 1, 0, 0));
                Graphics.Blit(downSampled2, downSampled1, material, 0);
                downSampled2.DiscardContents();
            }
            material.SetTexture(idBlurred, downSampled1);
            Graphics.Blit(temp, renderTex, material, 2);
        }

        destination.texture = renderTex;
        RenderTexture.active = previousActive;
    }
}
