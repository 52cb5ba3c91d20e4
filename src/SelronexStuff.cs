/*
 * Declares the shared value types of the game: numbered enums for characters, costume pieces,
 * sounds, music, scenes and level-editor actions, small serializable structs for tile, checkpoint
 * and level-pack data, and interfaces for beat, input and tile-prefab callbacks. Nothing here
 * holds state or runs logic. Many enums assign explicit numbers with gaps, and a member without
 * its own value takes the previous member's value plus one, so a member's number depends on its
 * position after the last explicit assignment.
 */
using System.Collections.Generic;

public enum BehavState
{
  OnStateEnter,
  OnStateExit,
  OnBoth,
  None
}

/// <summary>
/// System.Serializable lets Unity store the struct's public field inline wherever the struct is
/// used as a serialized field.
/// </summary>
[System.Serializable]
public struct CheckpointData
{
  public int checkpointValue;
}

/// <summary>
/// Values run without gaps from 10 for Blob to 33 for Y_Tubbie; no member is 0, so
/// default(CharacterId) has no name.
/// </summary>
public enum CharacterId
{
  Blob = 10,
  Chloe = 11,
  Daddy = 12,
  LittleGirl = 13,
  Panda = 14,
  Peach = 15,
  Tito = 16,
  Cat = 17,
  KITT = 18,
  Star = 19,
  Mia = 20,
  Polip = 21,
  Octopus = 22,
  Minion = 23,
  Bat = 24,
  Devil = 25,
  ETT = 26,
  Owl = 27,
  Saturn = 28,
  Thunderbolt = 29,
  Y_Hei = 30,
  Y_Mouse = 31,
  Y_Pikachu = 32,
  Y_Tubbie = 33
}

/// <summary>
/// Same names and numbers as CharacterId, so converting through int keeps the member:
/// (CharacterId1)(int)CharacterId.Tito is CharacterId1.Tito, value 16.
/// </summary>
public enum CharacterId1
{
  Blob = 10, // 0x0000000A
  Chloe = 11, // 0x0000000B
  Daddy = 12, // 0x0000000C
  LittleGirl = 13, // 0x0000000D
  Panda = 14, // 0x0000000E
  Peach = 15, // 0x0000000F
  Tito = 16, // 0x00000010
  Cat = 17, // 0x00000011
  KITT = 18, // 0x00000012
  Star = 19, // 0x00000013
  Mia = 20, // 0x00000014
  Polip = 21, // 0x00000015
  Octopus = 22, // 0x00000016
  Minion = 23, // 0x00000017
  Bat = 24, // 0x00000018
  Devil = 25, // 0x00000019
  ETT = 26, // 0x0000001A
  Owl = 27, // 0x0000001B
  Saturn = 28, // 0x0000001C
  Thunderbolt = 29, // 0x0000001D
  Y_Hei = 30, // 0x0000001E
  Y_Mouse = 31, // 0x0000001F
  Y_Pikachu = 32, // 0x00000020
  Y_Tubbie = 33, // 0x00000021
}

public enum ColorId
{
  TileBase,
  TileGreen,
}

/// <summary>
/// Because Unselected is -1, default(DailyChallengeDifficulty) is 0, which is Easy, so an
/// unassigned field reads as Easy rather than Unselected.
/// </summary>
public enum DailyChallengeDifficulty
{
  Unselected = -1, // 0xFFFFFFFF
  Easy = 0,
  Medium = 1,
  Hard = 2,
}

/// <summary>
/// The default value 0 is Undecided, so a field that was never set reads as Undecided.
/// </summary>
public enum CloudSaveAutoSync
{
  Undecided,
  Off,
  On,
}

/// <summary>
/// Values run 0 for VERY_EASY to 4 for VERY_HARD; WeightForDifficulty pairs one of these with a
/// weight.
/// </summary>
public enum Difficulty
{
  VERY_EASY,
  EASY,
  MEDIUM,
  HARD,
  VERY_HARD,
}

public enum EditorInputMode
{
  Button,
  AxisIsGreaterThanZero,
  AxisIsLessThanZero,
}

public enum EditorInputType
{
  empty,
  mouseScrollWheelAxisIsGreaterThanZero,
  mouseScrollWheelAxisIsLessThanZero,
  mouseRightClick,
}

/// <summary>
/// Numbers skip 1 and 8, so casting either of them gives a FaceId with no named member; None is 0
/// and is the default.
/// </summary>
public enum FaceId
{
  None = 0,
  DiverGlasses = 2,
  GasMask = 3,
  GlassFunny1 = 4,
  GlassFunny2 = 5,
  Jason = 6,
  MAD = 7,
  Pacifier = 9,
  Scream = 10, // 0x0000000A
  SkiGlasses = 11, // 0x0000000B
  Sunglasses1 = 12, // 0x0000000C
  Sunglasses2 = 13, // 0x0000000D
  Sunglasses3 = 14, // 0x0000000E
  Sunglasses4 = 15, // 0x0000000F
  Sunglasses5 = 16, // 0x00000010
  WeldingMask = 17, // 0x00000011
  TheatreMask1 = 18, // 0x00000012
  TheatreMask2 = 19, // 0x00000013
  Fawkes = 20, // 0x00000014
  NoFace = 21, // 0x00000015
  Clown = 22, // 0x00000016
  Tiki = 23, // 0x00000017
  Sunglasses6 = 24, // 0x00000018
}

/// <summary>
/// Values follow declaration order from 0 to 6, and Paused is last, so a range test such as state
/// &gt;= FinishedSuccess also matches Paused.
/// </summary>
public enum GameState
{
  Uninitialized,
  Initialized,
  BallAppeared,
  Playing,
  FinishedSuccess,
  FinishedFailed,
  Paused,
}

/// <summary>
/// Members take 0 through 17 in order, so inserting one shifts every later number.
/// </summary>
public enum GooglePlayEvents
{
  DailyChallengeReward,
  DoubleCoinSucceeded,
  OfferWallCompleted,
  CoinsPurchased,
  CharacterSpinned,
  CheckpointUsed,
  SongPurchased,
  InterstitialAppeared,
  RewardedVideoWatched,
  Tutorial1Succeeded,
  Tutorial2Succeeded,
  Tutorial3Succeeded,
  Tutorial4Succeeded,
  StageSucceeded,
  StageFailed,
  DailyChallengeSucceeded,
  DailyChallengeFailed,
  StarsEarned,
}

[System.Serializable]
public struct GrowingTileData
{
  public int growHeight;
}

/// <summary>
/// Numbers skip 5, 9 and 12; None is 0 and is the default.
/// </summary>
public enum HandId
{
  None = 0,
  FingerFur = 1,
  Chef = 2,
  Chem = 3,
  Finger = 4,
  Baseball = 6,
  Blades = 7,
  Boxing = 8,
  Cowboy = 10, // 0x0000000A
  Crab = 11, // 0x0000000B
  Glove = 13, // 0x0000000D
  GloveMetal = 14, // 0x0000000E
  Laser = 15, // 0x0000000F
  Plastic = 16, // 0x00000010
  Tool = 17, // 0x00000011
  Warrior = 18, // 0x00000012
  Weight = 19, // 0x00000013
  Zombie = 20, // 0x00000014
  Terminator = 21, // 0x00000015
  Stick = 22, // 0x00000016
  HandshakeHands = 23, // 0x00000017
  TennisRacket = 24, // 0x00000018
  MugAndPrecel = 25, // 0x00000019
  Y_Bamboo = 26, // 0x0000001A
  Y_Pirate_HookAndMug = 27, // 0x0000001B
}

/// <summary>
/// Numbers start at 3 after None, so 1 and 2 have no named member.
/// </summary>
public enum HatId
{
  None = 0,
  BaseballHat1 = 3,
  BaseballHat2 = 4,
  BaseballHat3 = 5,
  Bunny = 6,
  Chef = 7,
  CowboyHat = 8,
  Cylinder = 9,
  GangsterHat = 10, // 0x0000000A
  HeadPhone = 11, // 0x0000000B
  Helmet = 12, // 0x0000000C
  HelmetBaseball = 13, // 0x0000000D
  HelmetFootball = 14, // 0x0000000E
  HelmetSafety = 15, // 0x0000000F
  Kitty = 16, // 0x00000010
  NewYear = 17, // 0x00000011
  Warrior = 18, // 0x00000012
  Wizard = 19, // 0x00000013
  Crown = 20, // 0x00000014
  Sombrero = 21, // 0x00000015
  University = 22, // 0x00000016
  Pirate = 23, // 0x00000017
  Chinese = 24, // 0x00000018
  Indian = 25, // 0x00000019
  JesterHat = 26, // 0x0000001A
  ClownHat = 27, // 0x0000001B
  Y_Pirate = 28, // 0x0000001C
  Y_Bamboo = 29, // 0x0000001D
}

/// <summary>
/// Every per-beat callback takes an int beat index and a float beat time; Play takes only the beat
/// length.
/// </summary>
public interface IBeatListener
{
  void Play(float beatLength);

  void Stop();

  void Beat(int beatIndex, float beatTime);

  void EnteringBeat(int beatIndex, float beatTime);

  void LeavingBeat(int beatIndex, float beatTime);
}

/// <summary>
/// Clone returns object, so callers must cast the result to the implementing type.
/// </summary>
public interface ICloneableClass
{
  object Clone();
}

/// <summary>
/// Receives one InputEventType per call: Jump, HoldDown, HoldUp or Back.
/// </summary>
public interface IInputListener
{
  void InputOccured(InputEventType inputType);
}

public enum InputEventType
{
  Jump,
  HoldDown,
  HoldUp,
  Back,
  Drag,
  TapInput,
}

public enum LaneType
{
  Easy,
  Medium,
  Hard,
  Bonus,
}

/// <summary>
/// Numbers fall into separate blocks because of the explicit values: 0 to 2, then 40 to 44, 100 to
/// 114, 200 to 208, 225 to 233 and 250 to 273.
/// </summary>
public enum LevelEditorActionType
{
  None,
  CreateTileToSelectedPositions,
  CreateXTileToSelectedPositions,
  /// <summary>
  /// Explicitly 40, so the four members after it are CopySelectedTile 41 through DeleteXColumn 44.
  /// </summary>
  RemoveTileToSelectedPositions = 40,
  CopySelectedTile,
  CutSelectedTile,
  InsertXColumn,
  DeleteXColumn,
  /// <summary>
  /// The count restarts at 100 here, so RefreshLevel3D ends this block at 114.
  /// </summary>
  PasteSelectedTile = 100, // 0x00000064
  Redo,
  Undo,
  CreateNewLevel,
  LoadLevel,
  RenameLevel,
  SaveLevel,
  SaveAsLevel,
  RestoreLevel,
  DeleteLevel,
  TestLevel,
  TestLevelToSelectedPosition,
  NextLayer,
  PreviousLayer,
  RefreshLevel3D,
  /// <summary>
  /// GenerateEnvironment is 200, and the environment block ends with
  /// GenerateEnvironmentAlternativeMainSpline at 208.
  /// </summary>
  GenerateEnvironment = 200, // 0x000000C8
  SaveEnvironment,
  SaveAsEnvironment,
  LoadEnvironment,
  DeleteEnvironment,
  RenameEnvironment,
  ClearAllEnvironment,
  GenerateEnvironmentAssistantSpline,
  GenerateEnvironmentAlternativeMainSpline,
  CreateCurvy = 225, // 0x000000E1
  SaveCurvy,
  SaveAsCurvy,
  LoadCurvy,
  DeleteCurvy,
  RenameCurvy,
  AddCurvyNextControlPoint,
  DeleteCurvySelectedPoint,
  /// <summary>
  /// DeleteCurvySelectedPoint is already 232, so this explicit 233 is the number the member would
  /// get anyway; it only fixes it in place.
  /// </summary>
  SaveAsCurvyWithLevelName = 233, // 0x000000E9
  /// <summary>
  /// The last block goes from 250 to TestFromSelectAsEndless at 273; a member added at the end
  /// would get 274.
  /// </summary>
  ZoomIn = 250, // 0x000000FA
  ZoomOut,
  Select,
  OpenContextMenu,
  FreeSelectStart,
  QuadraticSelectStart,
  CameraMove,
  CameraMoveUp,
  CameraMoveDown,
  CameraMoveLeft,
  CameraMoveRight,
  ChangeCameraView,
  ToggleTooltips,
  ChangeShortcuts,
  ResetProfile,
  LastSelectionMoveUp,
  LastSelectionMoveDown,
  LastSelectionMoveLeft,
  LastSelectionMoveRight,
  SelectXTile,
  ChangeLayout,
  CameraDefaultPosition,
  Camera3DShowOrHidePlatforms,
  TestFromSelectAsEndless,
}

public enum LevelEditorMovingType
{
  Up,
  Down,
  Left,
  Right,
}

[System.Serializable]
public struct LevelPackData
{
  public ThemeId theme;
  /// <summary>
  /// AssetPath is given a *.bytes pattern and the LevelSaveFiles resources folder; the array itself
  /// holds plain strings, not asset references.
  /// </summary>
  [ALLETOR.AssetPath("*.bytes", "Assets/SaveFiles/Resources/LevelSaveFiles", false, false, true)]
  public string[] levelResources;
}

public enum LoginType
{
  QQ,
  WX,
  GUEST,
}

/// <summary>
/// HasSymbolAndMatch is 3, which equals HasSymbol | HasMatch, so (MatchState)(1 | 2) is
/// HasSymbolAndMatch even though the enum has no Flags attribute; 0 has no name.
/// </summary>
internal enum MatchState
{
  HasSymbol = 1,
  HasMatch = 2,
  HasSymbolAndMatch = 3,
}

public enum MovingTileState
{
  Left,
  Right,
}

public enum MusicSelectState
{
  Hidden,
  Selecting,
}

/// <summary>
/// Theme tracks sit at 20, 120, 220, 320 and 420, and the Sample_ entries at 9914, 10014, 10114,
/// 10214 and 10314, each step 100 apart, with consecutive numbers for a theme's variants; no member
/// is 0.
/// </summary>
public enum MusicType
{
  Menu001 = 1,
  Menu002 = 2,
  Laboratory001 = 20, // 0x00000014
  Laboratory002 = 21, // 0x00000015
  Forest001 = 120, // 0x00000078
  Forest002 = 121, // 0x00000079
  Forest003 = 122, // 0x0000007A
  Computer001 = 220, // 0x000000DC
  Computer002 = 221, // 0x000000DD
  Office001 = 320, // 0x00000140
  Office002 = 321, // 0x00000141
  Playroom001 = 420, // 0x000001A4
  Playroom002 = 421, // 0x000001A5
  Sample_Laboratory001 = 9914, // 0x000026BA
  Sample_Laboratory002 = 9915, // 0x000026BB
  Sample_Forest001 = 10014, // 0x0000271E
  Sample_Forest002 = 10015, // 0x0000271F
  Sample_Computer001 = 10114, // 0x00002782
  Sample_Computer002 = 10115, // 0x00002783
  Sample_Office001 = 10214, // 0x000027E6
  Sample_Office002 = 10215, // 0x000027E7
  Sample_Playroom001 = 10314, // 0x0000284A
  Sample_Playroom002 = 10315, // 0x0000284B
}

public enum NativeAudioType
{
  Music,
  Sound,
  Voice,
  Master,
}

/// <summary>
/// Its only member is 1, so default(PermissionType), 0, has no name.
/// </summary>
public enum PermissionType
{
  RECORD_AUDIO = 1,
}

public enum PickupType
{
  Empty,
  Coin,
  Point,
}

/// <summary>
/// In a default Profile both lists are null, because List is a reference type and a struct's fields
/// start at their defaults.
/// </summary>
[System.Serializable]
public struct Profile
{
  public List<LevelEditorInputManager.UserActionWithKey> userActionsWithKeys;
  public List<LevelEditorInputManager.UserActionWithUnityInput> userActionsWithUnityInputs;
}

public enum QualityPreset
{
  Low,
  Medium,
  High,
}

public enum Rarity
{
  Common,
  Rare,
  Legendary,
}

public enum SaveDataType
{
  MainMenuSaveData,
  OptionsSaveData,
  InGameSaveData,
  WorldMapSaveData,
}

/// <summary>
/// Init is 1, so the members take 1 through 6 and 0 has no name.
/// </summary>
public enum Scenes
{
  Init = 1,
  MainMenu,
  Ingame,
  Loading,
  LevelEditor,
  RandomMenu,
}

/// <summary>
/// None is -1, so default(SelectedModule) is ControlPanel, value 0.
/// </summary>
public enum SelectedModule
{
  None = -1, // 0xFFFFFFFF
  ControlPanel = 0,
  Editor2D = 1,
  Editor3D = 2,
  Curvy = 3,
}

public enum SoundPlayMode
{
  Normal,
  Random,
  PingPong,
}

public enum SoundTriggerType
{
  particle,
  animation,
  onEnable,
  onDisable,
  onEnableDisableStop,
  onEnableDisablePause,
  Random,
  sinusIntense,
}

/// <summary>
/// Numbers are grouped: 61 to 67, 101 to 125, 201 to 210, and 301 to 305 for the environment loops.
/// </summary>
public enum SoundType
{
  None = 0,
  SuccessEnd = 61, // 0x0000003D
  Game_Die = 62, // 0x0000003E
  Game_PickUp_Coin = 63, // 0x0000003F
  Game_StartAnim = 64, // 0x00000040
  Game_EndAnim = 65, // 0x00000041
  Game_Blob_Reveal = 66, // 0x00000042
  Game_Checkpoint = 67, // 0x00000043
  JumpOver01 = 101, // 0x00000065
  JumpOver02 = 102, // 0x00000066
  JumpOver03 = 103, // 0x00000067
  JumpOver04 = 104, // 0x00000068
  JumpOver05 = 105, // 0x00000069
  JumpOver06 = 106, // 0x0000006A
  JumpOver07 = 107, // 0x0000006B
  JumpOver08 = 108, // 0x0000006C
  JumpOver09 = 109, // 0x0000006D
  JumpOver10 = 110, // 0x0000006E
  JumpOver11 = 111, // 0x0000006F
  JumpOver12 = 112, // 0x00000070
  JumpUpA01 = 113, // 0x00000071
  JumpUpA02 = 114, // 0x00000072
  JumpUpA03 = 115, // 0x00000073
  JumpUpB01 = 116, // 0x00000074
  JumpUpB02 = 117, // 0x00000075
  JumpUpB03 = 118, // 0x00000076
  JumpUpC01 = 119, // 0x00000077
  JumpUpC02 = 120, // 0x00000078
  JumpUpC03 = 121, // 0x00000079
  JumpUpD01 = 122, // 0x0000007A
  JumpUpD02 = 123, // 0x0000007B
  JumpUpD03 = 124, // 0x0000007C
  EyeBlink01 = 125, // 0x0000007D
  Bubble01 = 201, // 0x000000C9
  oilSplat01 = 202, // 0x000000CA
  LadyBirdFly01 = 203, // 0x000000CB
  Snail01 = 204, // 0x000000CC
  PCFan01 = 205, // 0x000000CD
  Stapler01 = 206, // 0x000000CE
  ToyHorse01 = 207, // 0x000000CF
  ToyTrain01 = 208, // 0x000000D0
  ToyTrain02 = 209, // 0x000000D1
  PCBeep01 = 210, // 0x000000D2
  LaborEnvironmentLoop = 301, // 0x0000012D
  ForestEnvironmentLoop = 302, // 0x0000012E
  ComputerEnvironmentLoop = 303, // 0x0000012F
  OfficeEnvironmentLoop = 304, // 0x00000130
  KidsRoomEnvironmentLoop = 305, // 0x00000131
}

public enum ThemeId
{
  Laboratory,
  Jungle,
  Computer,
  Office,
  Kidsroom,
}

/// <summary>
/// Empty is 0 and so is the default TileType.
/// </summary>
public enum TileType
{
  Empty,
  Basic,
  Start,
  End,
  Spike,
  CeilingSpike,
  HorizontalMoving,
  VerticalGrowing,
  Checkpoint,
  None,
}

/// <summary>
/// Maps each TileType and PickupType to the object to instantiate.
/// </summary>
public interface ITilePrefabProvider
{
  Tile GetTilePrefab(TileType tileType);

  Pickup GetPickupPrefab(PickupType pickupType);
}

/// <summary>
/// The order runs from highest quality at 0 to low at 3, the opposite of QualityPreset, where Low
/// is 0.
/// </summary>
public enum TypeShaderQuallity
{
  ultraHigh,
  high,
  medium,
  low,
}

/// <summary>
/// UnlockedByDefault is 0, and the others are 2, 3 and 5, so 1 and 4 have no name.
/// </summary>
public enum UnlockType
{
  UnlockedByDefault,
  Coin = 2,
  Diamond = 3,
  VideoAd = 5,
}

/// <summary>
/// BallKilled is 0 here but 1 in VoiceType, so converting between the two through int does not
/// match members by name.
/// </summary>
public enum VoiceName
{
  BallKilled,
  BallBorn,
  BallLaneChange,
  BallJump = 101, // 0x00000065
}

public enum VoiceType
{
  BallKilled = 1,
  BallBorn = 2,
  Jump001 = 40, // 0x00000028
  Jump002 = 41, // 0x00000029
  Jump003 = 42, // 0x0000002A
  Jump004 = 43, // 0x0000002B
}

/// <summary>
/// Pairs one Difficulty with a float weight; any meaning of the weight lies with the code that
/// reads it.
/// </summary>
[System.Serializable]
public struct WeightForDifficulty
{
  public Difficulty difficulty;
  public float weight;
}
