/*
 * Declares the enums, delegates and interfaces that the bundled runtime editor, handles,
 * save-load, UI controls, spline, generator, localization, serialization, compression and UI
 * extension namespaces refer to, grouped by namespace. Every type here is a signature only:
 * delegates fix the parameters a handler must accept, interfaces fix what an implementer must
 * provide, and enums fix a set of modes with their numbers. ProjectItemType and the two Curvy
 * bezier-mode enums hold bit values meant to be combined, while most other enums count up from 0
 * in order. The GuiManager classes hold the string names of panels and popups as constants.
 */
namespace Battlehub.RTEditor
{
  /// <summary>
  /// GetProperties receives an untyped converter that has the same type as the one CreateConverter
  /// returns, so an implementation has to cast it back to its own type.
  /// </summary>
  public interface IComponentPropertySelector
  {
    System.Type ComponentType { get; }

    object CreateConverter(ComponentEditor editor);

    PropertyDescriptor[] GetProperties(ComponentEditor editor, object converter);
  }

  /// <summary>
  /// Works like the component selector but is keyed by ShaderName and returns material property
  /// descriptors.
  /// </summary>
  public interface IMaterialPropertySelector
  {
    string ShaderName { get; }

    object CreateConverter(MaterialEditor editor);

    MaterialPropertyDescriptor[] GetProperties(
      MaterialEditor editor,
      object converter);
  }

  public delegate void PropertyEditorCallback();

  public delegate void RuntimeResourceEventHandler(
    Battlehub.RTHandles.ProjectItem projectItem);

  public enum TestEnum
  {
    One,
    Two,
    Three,
  }
}

namespace Battlehub.RTHandles
{
  /// <summary>
  /// Returns a bool for each Record it is given; PurgeCallback takes the same Record parameter and
  /// returns nothing.
  /// </summary>
  public delegate bool ApplyCallback(Record record);

  public delegate void BeginDragEventHandler();

  public enum BoundsType
  {
    Any,
    Mesh,
    SkinnedMesh,
    Custom,
    None,
  }

  public enum BoxSelectionMethod
  {
    LooseFitting,
    BoundsCenter,
    TansformCenter,
  }

  public delegate void DropEventHandler();

  /// <summary>
  /// One generic delegate covers every property-change event by passing the object together with
  /// the old and new values of type T.
  /// </summary>
  public delegate void ExposeToEditorChangeEvent<T>(
    ExposeToEditor obj,
    T oldValue,
    T newValue);

  public delegate void ExposeToEditorEvent(ExposeToEditor obj);

  public enum ExposeToEditorObjectType
  {
    Undefined,
    EditorMode,
    PlayMode,
  }

  public delegate void GameCameraEvent();

  public interface IGL
  {
    void Draw();
  }

  public enum KnownResourceType
  {
    Unknown,
    Material,
    Texture,
    Sprite,
    Mesh,
    Prefab,
    Scene,
  }

  /// <summary>
  /// The values are single bits and Any is 1 | 2 | 4 = 7, so a type is tested with (type &amp;
  /// ProjectItemType.Scene) != 0; without a Flags attribute, ToString of a combined value such as 3
  /// prints "3".
  /// </summary>
  public enum ProjectItemType
  {
    None = 0,
    Folder = 1,
    Scene = 2,
    Resource = 4,
    Any = Resource | Scene | Folder, // 0x00000007
  }

  public delegate void PurgeCallback(Record record);

  public delegate void RuntimeEditorEvent();

  /// <summary>
  /// None is 0 and is the default; the single axes, the XY, XZ and YZ planes, and then Screen, Free
  /// and Snap follow from 1 to 9.
  /// </summary>
  public enum RuntimeHandleAxis
  {
    None,
    X,
    Y,
    Z,
    XY,
    XZ,
    YZ,
    Screen,
    Free,
    Snap,
  }

  public enum RuntimePivotRotation
  {
    Local,
    Global,
  }

  /// <summary>
  /// Receives the array of deselected objects as UnityEngine.Object, not as GameObject.
  /// </summary>
  public delegate void RuntimeSelectionChanged(
    UnityEngine.Object[] unselectedObjects);

  public enum RuntimeTool
  {
    None,
    Move,
    Rotate,
    Scale,
    View,
  }

  public delegate void RuntimeToolsEvent();

  public delegate void RuntimeUndoEventHandler();

  public enum RuntimeWindowType
  {
    None,
    GameView,
    SceneView,
    Hierarchy,
    ProjectTree,
    Resources,
    Inspector,
    Other,
  }

  public delegate void SaveLoadEvent(
    Battlehub.RTHandles.ProjectItem projectItem);

  public enum SnapMode
  {
    BoundingBox,
    Vertex,
  }

  /// <summary>
  /// Receives only the previous prefab.
  /// </summary>
  public delegate void SpawnPrefabChanged(UnityEngine.GameObject oldPrefab);

  public delegate void UnityEditorToolChanged();
}

namespace Battlehub.RTSaveLoad
{
  public enum RTShaderPropertyType
  {
    Color,
    Vector,
    Float,
    Range,
    TexEnv,
    Unknown,
  }
}

namespace Battlehub.UIControls
{
  public enum ItemDropAction
  {
    None,
    SetLastChild,
    SetPrevSibling,
    SetNextSibling,
  }

  /// <summary>
  /// Passes the ItemContainer that raised the event together with Unity's pointer event data.
  /// </summary>
  public delegate void ItemEventHandler(
    ItemContainer sender,
    UnityEngine.EventSystems.PointerEventData eventData);

  public delegate void PopupWindowAction(PopupWindowArgs args);

  public delegate void RectTransformChanged();
}

namespace Battlehub.Utils
{
  /// <summary>
  /// Generic over the animated object and value types; t is a float and completed tells the handler
  /// whether this is the final call.
  /// </summary>
  public delegate void AnimationCallback<TObj, TValue>(
    TObj obj,
    TValue value,
    float t,
    bool completed);
}

namespace DigitalRuby.LightningBolt
{
  public enum LightningBoltAnimationMode
  {
    None,
    Random,
    Loop,
    PingPong,
  }
}

namespace FluffyUnderware.Curvy
{
  /// <summary>
  /// Minus is -1, so the default value 0 is Sharp.
  /// </summary>
  public enum ConnectionHeadingEnum
  {
    Minus = -1, // 0xFFFFFFFF
    Sharp = 0,
    Plus = 1,
    Auto = 2,
  }

  /// <summary>
  /// Uses the same numbers as CurvyBezierModeEnum but has no Connections (4) and no Flags
  /// attribute; casting through int keeps the name for 0, 1, 2 and 8.
  /// </summary>
  public enum CurvyAdvBezierModeEnum
  {
    None = 0,
    Direction = 1,
    Length = 2,
    Combine = 8,
  }

  /// <summary>
  /// With Flags, Direction | Length (3) prints as "Direction, Length"; Combine is its own bit, 8,
  /// not the union of the others.
  /// </summary>
  [System.Flags]
  public enum CurvyBezierModeEnum
  {
    None = 0,
    Direction = 1,
    Length = 2,
    Connections = 4,
    Combine = 8,
  }

  public enum CurvyClamping
  {
    Clamp,
    Loop,
    PingPong,
  }

  public enum CurvyInterpolation
  {
    Linear,
    CatmullRom,
    TCB,
    Bezier,
  }

  public enum CurvyOrientation
  {
    None,
    Dynamic,
    Static,
  }

  public enum CurvyOrientationSwirl
  {
    None,
    Segment,
    AnchorGroup,
    AnchorGroupAbs,
  }

  public enum CurvyPlane
  {
    XY,
    XZ,
    YZ,
  }

  public enum CurvyPositionMode
  {
    Relative,
    WorldUnits,
  }

  public enum CurvyRepeatingOrderEnum
  {
    Random,
    Row,
  }

  public enum CurvyUpdateMethod
  {
    Update,
    LateUpdate,
    FixedUpdate,
  }

  public enum OrientationAxisEnum
  {
    Up,
    Down,
    Forward,
    Backward,
    Left,
    Right,
  }

  public enum OrientationModeEnum
  {
    None,
    Orientation,
    Tangent,
  }

  public enum SplineDirtyingType
  {
    OrientationOnly,
    Everything,
  }
}

namespace FluffyUnderware.Curvy.Controllers
{
  public enum MovementDirection
  {
    Forward,
    Backward,
  }

  public enum SplineControllerConnectionBehavior
  {
    CurrentSpline,
    FollowUpSpline,
    RandomSpline,
    FollowUpOtherwiseRandom,
    Custom,
  }
}

namespace FluffyUnderware.Curvy.Generator
{
  public enum CGColliderEnum
  {
    None,
    Mesh,
    Box,
    Sphere,
  }

  public enum CGKeepAspectMode
  {
    Off,
    ScaleU,
    ScaleV,
  }

  public enum CGReferenceMode
  {
    Source,
    Self,
  }

  public enum CGUVEnum
  {
    U,
    V,
  }

  public enum CGYesNoAuto
  {
    Yes,
    No,
    Auto,
  }

  /// <summary>
  /// Count and ItemsArray describe the same set of components.
  /// </summary>
  public interface ICGResourceCollection
  {
    int Count { get; }

    UnityEngine.Component[] ItemsArray { get; }
  }

  /// <summary>
  /// Create and Destroy both take the owning module and a context string; Destroy also takes a bool
  /// kill.
  /// </summary>
  public interface ICGResourceLoader
  {
    UnityEngine.Component Create(CGModule cgModule, string context);

    void Destroy(
      CGModule cgModule,
      UnityEngine.Component obj,
      string context,
      bool kill);
  }

  public interface IExternalInput
  {
    bool SupportsIPE { get; }
  }

  /// <summary>
  /// Combines on-request slot processing with the closed-path query in one interface.
  /// </summary>
  public interface IOnRequestPath :
    FluffyUnderware.Curvy.Generator.IOnRequestProcessing,
    FluffyUnderware.Curvy.Generator.IPathProvider
  {
    [System.Obsolete("IOnRequestPath.PathLength and CGDataRequestRasterization.SplineAbsoluteLength are no more needed. SplineInputModuleBase.getPathLength is used instead")]
    float PathLength { get; }
  }

  /// <summary>
  /// Because requests is a params array, a call with no request arguments receives an empty array.
  /// </summary>
  public interface IOnRequestProcessing
  {
    CGData[] OnSlotDataRequest(
      CGModuleInputSlot requestedBy,
      CGModuleOutputSlot requestedSlot,
      params CGDataRequestParameter[] requests);
  }

  public interface IPathProvider
  {
    bool PathIsClosed { get; }
  }
}

namespace FluffyUnderware.Curvy.ImportExport
{
  public enum CurvySerializationSpace
  {
    Global,
    Local,
  }
}

namespace FluffyUnderware.DevTools
{
  public enum DTMessageType
  {
    None,
    Info,
    Warning,
    Error,
  }

  public enum DTValueClamping
  {
    None,
    Min,
    Max,
    Range,
  }

  public interface IDTGroupParsingAttribute
  {
    string Path { get; }
  }

  public interface IDTSingleton
  {
    void MergeDoubleLoaded(IDTSingleton newInstance);
  }

  /// <summary>
  /// Called around an object's trips into and out of a pool: OnBeforePush before it is stored, and
  /// OnAfterPop after it is taken out.
  /// </summary>
  public interface IPoolable
  {
    void OnBeforePush();

    void OnAfterPop();
  }
}

namespace FullSerializer
{
  public enum fsMemberSerialization
  {
    OptIn,
    OptOut,
    Default,
  }
}

namespace SmartLocalization
{
  public delegate void ChangeLanguageEventHandler(
    LanguageManager thisLanguageManager);

  /// <summary>
  /// The constraint limits loadable types to UnityEngine.Object subclasses, looked up by asset key
  /// and language code.
  /// </summary>
  internal interface ILocalizedAssetLoader
  {
    T LoadAsset<T>(string assetKey, string languageCode) where T : UnityEngine.Object;
  }

  public enum LocalizedObjectType
  {
    STRING,
    GAME_OBJECT,
    AUDIO,
    TEXTURE,
    TEXT_ASSET,
    FONT,
    INVALID,
  }
}

namespace ALLETOR.GuiManager
{
  public enum AnchorType
  {
    None,
    Normal,
    Advanced,
  }

  /// <summary>
  /// The values are the names used to find panels; names containing a slash include a subfolder
  /// prefix. Since they are const, their values are copied into any code that uses them when it is
  /// compiled.
  /// </summary>
  public static class GuiPanels
  {
    public const string character_customization_controller_panel = "Character Customization Controller Panel";
    public const string character_selection_controller_panel = "Character Selection Controller Panel";
    public const string daily_challenge_controller_panel = "Daily Challenge Controller Panel";
    public const string dead_panel = "Dead Panel";
    public const string guazai = "guazai";
    public const string main_menu_controller_panel = "Main Menu Controller Panel";
    public const string musicselectpanel = "MusicSelectPanel";
    public const string options_controller_panel = "Options Controller Panel";
    public const string results_panel = "Results Panel";
    public const string shop_controller_panel = "Shop Controller Panel";
    public const string voicemaker_panel = "Voicemaker Panel";
    public const string worldmappanel = "WorldMapPanel";
    public const string ingame_ingame_panel = "Ingame/Ingame Panel";
    public const string level_editor_level_editor_controller_panel = "Level Editor/Level Editor Controller Panel";
    public const string level_selection_level_selection_controller_panel = "Level Selection/Level Selection Controller Panel";
  }

  /// <summary>
  /// Popup names follow the same pattern, with the level-editor popups under a LevelEditor/ prefix.
  /// </summary>
  public static class GuiPopups
  {
    public const string accessoryinformationpopup = "AccessoryInformationPopup";
    public const string characterinformationpopup = "CharacterInformationPopup";
    public const string genericpopup = "GenericPopup";
    public const string messagepopup = "MessagePopup";
    public const string tutorialpopup = "TutorialPopup";
    public const string waitpopup = "WaitPopup";
    public const string watchad = "WatchAd";
    public const string watchadreward = "WatchAdReward";
    public const string leveleditor_editkeyspopup = "LevelEditor/EditKeysPopup";
    public const string leveleditor_enter_name_popup = "LevelEditor/Enter Name Popup";
    public const string leveleditor_openfilepopup = "LevelEditor/OpenFilePopup";
    public const string leveleditor_openfilepopuponnewcanvas = "LevelEditor/OpenFilePopupOnNewCanvas";
    public const string leveleditor_press_button_popup = "LevelEditor/Press Button Popup";
    public const string leveleditor_recoverpopup = "LevelEditor/RecoverPopup";
    public const string leveleditor_sure_popup = "LevelEditor/Sure Popup";
  }

  public enum PanelType
  {
    NormalPanel,
    PopupPanel,
  }

  public enum UpdateType
  {
    OnStart,
    OnEnable,
    OnUpdate,
    OnLateUpdate,
    OnFixedUpdate,
    OnOrientationChange,
  }

  public enum nGUI_HorizontalAnchor
  {
    TargetLeft,
    TargetRight,
    TargetCenter,
  }

  public enum nGUI_VerticalAnchor
  {
    TargetTop,
    TargetBottom,
    TargetCenter,
  }
}

namespace Unity.IO.Compression
{
  internal enum BlockType
  {
    Uncompressed,
    Static,
    Dynamic,
  }

  /// <summary>
  /// Decompress is 0 and is the default value.
  /// </summary>
  public enum CompressionMode
  {
    Decompress,
    Compress,
  }
}

namespace UnityEngine.UI.Extensions
{
  public enum GradientDir
  {
    Vertical,
    Horizontal,
    DiagonalLeftToRight,
    DiagonalRightToLeft,
  }

  public enum GradientMode
  {
    Global,
    Local,
  }

  /// <summary>
  /// The lowercase transform property has the same name and type as Component.transform, so a
  /// MonoBehaviour can implement it through its inherited member.
  /// </summary>
  public interface IBoxSelectable
  {
    bool selected { get; set; }

    bool preSelected { get; set; }

    UnityEngine.Transform transform { get; }
  }

  public enum NavigationMode
  {
    Auto,
    Manual,
  }
}
