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
    private RenderTexture kis1;
    private RenderTexture kis2;

    private void Awake()
    {
        cam = GetComponent<Camera>();
        idDir = Shader.PropertyToID("_Dir");
        idBlurred = Shader.PropertyToID("_Blurred");
    }
    public void Render(RawImage destination)
    {
        RenderTexture renderTex = destination.texture as RenderTexture;
        var temTex = RenderTexture.active;

        RenderTexture.active = cam.targetTexture;
        GL.Clear(true, true, clearColor);

        cam.Render();

        if (needToBlur)
        {
            if (temp == null)
            {
                temp = new RenderTexture(renderTex.width, renderTex.height, renderTex.depth, renderTex.format);
                kis1 = new RenderTexture(Mathf.RoundToInt(renderTex.width * downSampleRate), Mathf.RoundToInt(renderTex.height * downSampleRate), renderTex.depth, renderTex.format);
                kis2 = new RenderTexture(Mathf.RoundToInt(renderTex.width * downSampleRate), Mathf.RoundToInt(renderTex.height * downSampleRate), renderTex.depth, renderTex.format);
            }

            temp.DiscardContents();
            Graphics.Blit(renderTex, temp, material, 1);
            renderTex.DiscardContents();

            kis1.DiscardContents();
            Graphics.Blit(temp, kis1);
            for (int i = 0; i < blurIterations; i++)
            {
                material.SetVector(idDir, new Vector4(1, 0, 0, 0));
                Graphics.Blit(kis1, kis2, material, 0);
                kis1.DiscardContents();
                material.SetVector(idDir, new Vector4(0, 1, 0, 0));
                Graphics.Blit(kis2, kis1, material, 0);
                kis2.DiscardContents();
            }
            material.SetTexture(idBlurred, kis1);
            Graphics.Blit(temp, renderTex, material, 2);
        }

        destination.texture = renderTex;
        RenderTexture.active = temTex;
    }
}
