/*
 * Renders a full-screen textured quad after the camera draws each frame. One of its textures is
 * animated either by stepping through a grid of tiles or by passing scroll speeds to the shader.
 * The component also owns global shader values shared by every material. Awake caches property ids
 * and registers the instance on a static delegate, and Refresh pushes colour, fog, light and bend
 * values to the global shader state. Static methods toggle outlines, a ramp keyword and bending
 * for all instances at once, and because globals are shared, whichever instance refreshes last
 * decides what every shader sees.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class PostRenderEffect : MonoBehaviour
{
    public bool refreshRuntime = false;
    /// <summary>
    /// Set in Awake: the camera object named exactly "menu Main Camera" fills worldmapEffect and
    /// any other instance overwrites normalEffect, so with several such cameras the last to wake
    /// wins.
    /// </summary>
    public static PostRenderEffect normalEffect;
    public static PostRenderEffect worldmapEffect;
    /// <summary>
    /// Shared by every instance; when true, Refresh writes zero for the six scalar bend floats
    /// instead of the inspector values. Changed through OnBendOff.
    /// </summary>
    public static bool off = false;

    // delegate functions for the bendoff and bend on button. I know this is super weird but it works?

    private static System.Action<bool> bendOff = (bool a) => { return; };

    /// <summary>
    /// Pushed as _GlobalOutlineW in Start and on every Refresh.
    /// </summary>
    public float globalOutLineWidth = 1;
    /// <summary>
    /// These four values reach the global colour modifiers through SetShaderVariables in Awake and
    /// Refresh, so inspector edits take effect only when Refresh runs again.
    /// </summary>
    [Header("Effect variables")]
    [SerializeField]
    private Vector3 rgbModifier = Vector3.one;

    [SerializeField]
    private Vector3 bscModifier = Vector3.one;

    [SerializeField]
    private Vector2 tintScale = Vector2.one;

    [SerializeField]
    private Vector3 tintColor = Vector3.one;

    [SerializeField]
    private Vector2 distantSat = new Vector2(1, 0);

    /// <summary>
    /// Written to _LightFallOff and _LightFallOffMinimum on every Refresh.
    /// </summary>
    public float lightOffOnX = 0.9f;
    public float minimumLight = 0.3f;


    #region Global shader variable public getters
    
    public Vector3 RGBModifier
    {
        get
        {
            return rgbModifier;
        }
    }

    public Vector3 BSCModifiers
    {
        get
        {
            return bscModifier;
        }
    }

    public Vector2 TintScale
    {
        get
        {
            return tintScale;
        }
    }

    public Vector3 TintColor
    {
        get
        {
            return tintColor;
        }
    }

    public Vector2 DistantSaturation
    {
        get
        {
            return distantSat;
        }
    }
    #endregion

    [SerializeField]
    private Texture themeCubemap;  //Environment cubemap reflection texture

    [SerializeField]
    private Color ambientColor;  //Ambient Environment color

    private int idCube, idAmbient;

    public PostRenderData effectParams;

    [Header("Fog variables")]
    [SerializeField]
    private float fogStart;  //The start of the fog in term of camera depth

    [SerializeField]
    private float fogEnd;  //Where the fog reaches its maximum density

    /// <summary>
    /// Camera fog distances actually sent to the shader; SetQuality may replace them with the Low,
    /// Medium or High pair below.
    /// </summary>
    [SerializeField]
    private float FogCamStart;

    [SerializeField]
    private float FogCamEnd;

    [SerializeField]
    private Color fogColor;

    [SerializeField]
    private Color FogCamColor;

    [Header("Fog Quality Settings")]
    [SerializeField]
    private float FogCamEndLow;

    [SerializeField]
    private float FogCamStartLow;

    [SerializeField]
    private float FogCamEndMedium;

    [SerializeField]
    private float FogCamStartMedium;

    [SerializeField]
    private float FogCamEndHigh;

    [SerializeField]
    private float FogCamStartHigh;

    //Shader ids
    private int idFogStart, idFogDistance, idFogColor;
    private int idFogCamStart, idFogFogCamEnd, idFogCamColor;

    //for the bend

    [Header("Bend variables")]
    public bool StartOff;
    /// <summary>
    /// StartOff is passed to every registered instance when this one wakes, so a true value
    /// switches bending off for all of them.
    /// </summary>
    public Vector3 RefOff;
    public Vector3 Dance;
    public float HOff, ZOff, ZOn, XScale, YCor, ZCor;

    //Shader ids
    private int idRefOff, idDance, idHOff, idZOff, idZOn, idXScale, idYCor, idZCor;

    //Light Variables
    private int idLightOff, idMinLight;

    #region Shader Ids
    //All the private global ids
    //Normal shader variables
    private int  idColor, idMainTex;
    private int idMainTexST, idColorDrops, idDrops;
    private int idDropsST;
    /// <summary>
    /// Seconds left before the stepped animation moves to the next tile; reloaded from
    /// effectParams.texSegmentTime on enable and on each step.
    /// </summary>
    private float texSegmentCurrTime;
    /// <summary>
    /// Index of the tile currently shown, counted row by row from zero.
    /// </summary>
    private int startSegment;
    private int idSpeed, idSpeed2;

    //ShaderLab
    private int idDistantSat;
    private int idRGBModifier;
    private int idBSCModifier;
    private int idTintColorModifier, idTintScaleModifier;

    #endregion

    private Mesh planeMesh;  //the mesh used for this effect
    private Material matPostRender;  //Distortion material
    private Camera mainCam;  //the camera associated with this effect

    private Matrix4x4 mat; //the matrix to be used in post render

    //Creates a mesh from using the given parameters
    private Mesh CreateMesh(float width, float height)
    {
        // Builds a quad spanning -width..width and -height..height at a fixed depth of 0.01, with
        // UVs covering the whole texture; triangles 0-1-2 and 0-2-3 share the diagonal from vertex
        // 0 to 2. Awake passes 1 and 1, giving a 2x2 quad centred on the origin.
        Mesh m = new Mesh();

        m.name = "ScriptedMesh";

        m.vertices = new Vector3[]{new Vector3(-width, -height, 0.01f),
                                 new Vector3(width, -height, 0.01f),
                                 new Vector3(width, height, 0.01f),
                                 new Vector3(-width, height, 0.01f)
                                 };
        m.uv = new Vector2[]{new Vector2 (0, 0),
                             new Vector2 (1, 0),
                             new Vector2 (1, 1),
                             new Vector2 (0, 1)};
        m.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
        return m;
    }

    public static void DisableOutline()
    {
        // Unity skips subshaders whose LOD exceeds this maximum, so 1000 hides any outline
        // subshader authored above that level, while EnableOutline's 10000 lets it run again.
        Shader.globalMaximumLOD = 1000;
    }

    public static void EnableOutline()
    {
        Shader.globalMaximumLOD = 10000;
    }

    public static void EnableRamp()
    {
        // A global keyword, so every shader with a USE_RAMP variant uses it until DisableRamp
        // runs.
        Shader.EnableKeyword("USE_RAMP");
    }

    public static void DisableRamp()
    {
        Shader.DisableKeyword("USE_RAMP");
    }

    /// <summary>
    /// _RefOff and _Dance are left untouched here, so only the six scalar bend values drop to zero;
    /// the direct writes below zero them even when no instance has subscribed.
    /// </summary>
    public static void BendOff()
    {
        // this uses the action to run OnBendOff for all scripts listening to the bendOff action. 
        // i know this isn't the neatest thing to do but it works.
        bendOff(true);
        // this sets all of the values of bend to 0 for everything. this makes like, sandwood, bend to 0 when someone
        // turns on ear off. since you turn off bend in the individual post render effect, this toggles everything, good or bad.
        Shader.SetGlobalFloat(Shader.PropertyToID("_HOff"), 0f);
        Shader.SetGlobalFloat(Shader.PropertyToID("_ZOff"), 0f);
        Shader.SetGlobalFloat(Shader.PropertyToID("_ZOn"), 0f);
        Shader.SetGlobalFloat(Shader.PropertyToID("_XScale"), 0f);
        Shader.SetGlobalFloat(Shader.PropertyToID("_YCor"), 0f);
        Shader.SetGlobalFloat(Shader.PropertyToID("_ZCor"), 0f);
    }

    /// <summary>
    /// Each subscribed instance then writes its own bend values in Refresh; delegates run in
    /// subscription order, so the last instance to have woken sets the final globals.
    /// </summary>
    public static void BendOn()
    {
        bendOff(false);
    }

    private void OnBendOff(bool value)
    {
        // Every subscribed instance runs this, so the shared flag ends as the last value passed
        // and each instance re-pushes all of its globals, not only the bend values.
        off = value;
        Refresh();
    }
    
    #region Setting Variables 
    //Refresh method
    public void Refresh()
    {
        Shader.SetGlobalFloat("_GlobalOutlineW", globalOutLineWidth);
        SetShaderVariables(rgbModifier, bscModifier, tintScale, tintColor);

        //Environment Variables
        Shader.SetGlobalColor(idAmbient, ambientColor);

        //Forward fog variables
        Shader.SetGlobalFloat(idFogStart, fogStart);
        Shader.SetGlobalFloat(idFogDistance, fogEnd);
        Shader.SetGlobalVector(idFogColor, fogColor);

        //Camera fog variables
        Shader.SetGlobalFloat(idFogCamStart, FogCamStart);
        Shader.SetGlobalFloat(idFogFogCamEnd, FogCamEnd);
        Shader.SetGlobalVector(idFogCamColor, FogCamColor);
        // Camera fog uses the current FogCamStart and FogCamEnd, so values chosen by SetQuality
        // reach shaders only when Refresh next runs.
        Shader.SetGlobalVector(idDistantSat, DistantSaturation);

        //Light Variables
        Shader.SetGlobalFloat(idLightOff, lightOffOnX);
        Shader.SetGlobalFloat(idMinLight, minimumLight);

        // In the off branch _RefOff and _Dance keep whatever they last held; only the six scalars
        // are zeroed.
        if (!off)
        {
          Shader.SetGlobalVector(idRefOff, RefOff);
          Shader.SetGlobalVector(idDance, Dance);
          Shader.SetGlobalFloat(idHOff, HOff);
          Shader.SetGlobalFloat(idZOff, ZOff);
          Shader.SetGlobalFloat(idZOn, ZOn);
          Shader.SetGlobalFloat(idXScale, XScale);
          Shader.SetGlobalFloat(idYCor, YCor);
          Shader.SetGlobalFloat(idZCor, ZCor);
        }
        else
        {
          Shader.SetGlobalFloat(idHOff, 0f);
          Shader.SetGlobalFloat(idZOff, 0f);
          Shader.SetGlobalFloat(idZOn, 0f);
          Shader.SetGlobalFloat(idXScale, 0f);
          Shader.SetGlobalFloat(idYCor, 0f);
          Shader.SetGlobalFloat(idZCor, 0f);
        }
    }
    #endregion

    #region Unity methods

    void Awake()
    {
        // An exact, case-sensitive match on the object name decides which static slot this
        // instance fills.
        if (gameObject.name.Equals("menu Main Camera"))
        {
            worldmapEffect = this;
        }
        else
        {
            normalEffect = this;
        }
        #region Setting Ids
        //Environment Ids
        idCube = Shader.PropertyToID("_Cube");
        idAmbient = Shader.PropertyToID("_Ambient");

        // InitShaderVariables must run before SetShaderVariables, because the setter uses the
        // cached ids, which stay zero until assigned.
        InitShaderVariables();
        SetShaderVariables(rgbModifier, bscModifier, tintScale, tintColor);
        #endregion

        //Setting Environment variables
        Shader.SetGlobalColor(idAmbient, ambientColor);

        mainCam = GetComponent<Camera>();  //Get the camera component
        planeMesh = CreateMesh(1f, 1f);  //Create a plane mesh
        matPostRender = new Material(Shader.Find("Scribe/PostRender")); //Initialze the matPostRender with the distortion shader

        //Setting ids
        idColor = Shader.PropertyToID("_Color");
        idMainTex = Shader.PropertyToID("_MainTex");
        idMainTexST = Shader.PropertyToID("_MainTex_ST");
        idColorDrops = Shader.PropertyToID("_ColorDrops");
        idDrops = Shader.PropertyToID("_Drops");
        idDropsST = Shader.PropertyToID("_Drops_ST");
        idSpeed = Shader.PropertyToID("speed");
        idSpeed2 = Shader.PropertyToID("speed2");
        // bend variable ids
        idRefOff = Shader.PropertyToID("_RefOff");
        idDance = Shader.PropertyToID("_Dance");
        idHOff = Shader.PropertyToID("_HOff");
        idZOff = Shader.PropertyToID("_ZOff");
        idZOn = Shader.PropertyToID("_ZOn");
        idXScale = Shader.PropertyToID("_XScale");
        idYCor = Shader.PropertyToID("_YCor");
        idZCor = Shader.PropertyToID("_ZCor");

        //Light Variables
        idLightOff = Shader.PropertyToID("_LightFallOff");
        idMinLight = Shader.PropertyToID("_LightFallOffMinimum");

        // fog variables
        idFogStart = Shader.PropertyToID("_YFogStart");
        idFogDistance = Shader.PropertyToID("_YFogDistance");
        idFogColor = Shader.PropertyToID("_YFogColor");

        idFogCamStart = Shader.PropertyToID("FogCamStart");
        idFogFogCamEnd = Shader.PropertyToID("FogCamEnd");
        idFogCamColor = Shader.PropertyToID("FogCamColor");

        idTintScaleModifier = Shader.PropertyToID("_tintScale");
        idDistantSat = Shader.PropertyToID("_camSat");

        // this makes sure all post render effect instances are listening for the bendoff action.
        bendOff += OnBendOff;
        // sets the intial values to whatever is true in the input field off of bendOff.
        bendOff(StartOff);
    }

    void Start()
    {
        //Setting fog variables correctly
        StartCoroutine(SetQuality());
        Shader.SetGlobalFloat("_GlobalOutlineW", globalOutLineWidth);
    }

    IEnumerator SetQuality()
    {
        // Reads the quality preset three frames after Start; with no QualityManager instance or
        // any other preset, the inspector's FogCamStart and FogCamEnd stay in place.
        yield return null;
        yield return null;
        yield return null;

        if (QualityManager.Instance != null && QualityManager.Instance.GetQuality().preset == QualityPreset.Low)
        {
                FogCamEnd = FogCamEndLow;
                FogCamStart = FogCamStartLow;
        }
        else if (QualityManager.Instance != null && QualityManager.Instance.GetQuality().preset == QualityPreset.Medium)
        {
                FogCamEnd = FogCamEndMedium;
                FogCamStart = FogCamStartMedium;
        }
        else if (QualityManager.Instance != null && QualityManager.Instance.GetQuality().preset == QualityPreset.High)
        {
                FogCamEnd = FogCamEndHigh;
                FogCamStart = FogCamStartHigh;
        }
    }
    void OnDestroy()
    {
        bendOff -= OnBendOff;
    }

    void OnEnable()
    {
        // Restarts the stepped animation at tile 0 with a full segment time, then pushes all
        // globals so an enabled camera restores its own values at once.
        startSegment = 0;
        texSegmentCurrTime = effectParams.texSegmentTime;
        Refresh();
    }

    void OnPostRender()
    {
        // The tile count is used only by the stepped animation; texSegmentsX must be non-zero
        // there, because it is the divisor for the column and row.
        int totalSegments = effectParams.texSegmentsX * effectParams.texSegmentsY;

        #region Set effect variables

        //Animation equations
        if (effectParams.animType == AnimType.step)
        {
            // Each tile covers 1/segments of the texture; these become the scale part of
            // _Drops_ST.
            float xSegmentSize = 1 / (float)effectParams.texSegmentsX;
            float ySegmentSize = 1 / (float)effectParams.texSegmentsY;

            // Counts down by the fixed timestep once per rendered frame; on reaching zero the
            // timer reloads and the tile index advances by exactly one, however far below zero it
            // went.
            texSegmentCurrTime -= Time.fixedDeltaTime;

            if (texSegmentCurrTime <= 0)
            {
                texSegmentCurrTime = effectParams.texSegmentTime;
                startSegment += 1;
            }

            // Wraps to the first tile once past the last, so with 4x2 tiles the index runs 0 to 7
            // and repeats.
            if (startSegment >= totalSegments)
            {
                startSegment = 0;
            }

            // Converts the linear index to column and row: with 4x2 tiles and index 5, column 1
            // and row 1 give _Drops_ST (0.25, 0.5, 0.25, 0.5).
            int xSegment = startSegment % effectParams.texSegmentsX;
            int ySegment = startSegment / effectParams.texSegmentsX;

            matPostRender.SetVector(idDropsST, new Vector4(xSegmentSize, ySegmentSize, xSegment * xSegmentSize, ySegment * ySegmentSize));
        }

        if (effectParams.animType == AnimType.countinous)
        {
            // Continuous mode shows the whole texture and leaves motion to the shader, which
            // receives the xyz of both speed vectors.
            matPostRender.SetVector(idDropsST, new Vector4(1, 1, 0, 0));
            matPostRender.SetVector(idSpeed, new Vector3(effectParams.animSpeed.x, effectParams.animSpeed.y, effectParams.animSpeed.z));
            matPostRender.SetVector(idSpeed2, new Vector3(effectParams.animSpeed2.x, effectParams.animSpeed2.y, effectParams.animSpeed2.z));
        }

        if (effectParams.animType == AnimType.none)
        {
            matPostRender.SetVector(idDropsST, new Vector4(1, 1, 0, 0));
        }

        #endregion

        //Set shader effect variables
        matPostRender.SetTexture(idMainTex, effectParams.texture);
        matPostRender.SetColor(idColor, effectParams.color);
        matPostRender.SetTexture(idDrops, effectParams.textureDrops);
        matPostRender.SetColor(idColorDrops, effectParams.colorDrops);
        // SetPass must come before DrawMeshNow, which draws with the pass currently set; the quad
        // is drawn at the origin with no rotation once the camera has finished rendering.
        matPostRender.SetPass(0);
        Graphics.DrawMeshNow(planeMesh, Vector3.zero, Quaternion.identity);
    }
    #endregion

    #region Setting Shader Global Variables

    // Setting shader ids to improve performance 
    private void InitShaderVariables()
    {
        idRGBModifier = Shader.PropertyToID("_RGBMOD");
        idBSCModifier = Shader.PropertyToID("_BSCMOD");
        idTintColorModifier = Shader.PropertyToID("_tintColor");
        idTintScaleModifier = Shader.PropertyToID("_tintScale");
    }

    public void ResetShaderVariables()
    {
        // Restores neutral modifiers, except the tint scale, which becomes (1, -1) rather than the
        // inspector default of (1, 1).
        Shader.SetGlobalVector(idRGBModifier, Vector3.one);
        Shader.SetGlobalVector(idBSCModifier, Vector3.one);
        Shader.SetGlobalVector(idTintColorModifier, Vector3.one);
        Shader.SetGlobalVector(idTintScaleModifier, new Vector2(1.0f, -1.0f));
    }    

    public void SetShaderVariables(Vector3 rgb, Vector3 bsc, Vector2 tscale, Vector3 tcolor)
    {
      Shader.SetGlobalVector(idRGBModifier, rgb);
      Shader.SetGlobalVector(idBSCModifier, bsc);
      Shader.SetGlobalVector(idTintColorModifier, tcolor);
      Shader.SetGlobalVector(idTintScaleModifier, tscale);
    }

    /// <summary>
    /// Writes the same four values to one material only and leaves the globals unchanged; it relies
    /// on the ids cached in Awake.
    /// </summary>
    public void SetShaderVariables(Material mat, Vector3 rgb, Vector3 bsc, Vector2 tscale, Vector3 tcolor)
    {
        mat.SetVector(idRGBModifier, rgb);
        mat.SetVector(idBSCModifier, bsc);
        mat.SetVector(idTintColorModifier, tcolor);
        mat.SetVector(idTintScaleModifier, tscale);
    }

    #endregion
}
