using System.Collections.Generic; //to get List

// Constants that do not require access to the Unity Editor.
public class GameConstants {

  // File name used to store game settings.
  public const string GameSettingsFileName = "gameSettings.gd";

  // Screenshot filname prefix.
  public const string ScreenshotFilenamePrefix = "screenshot_";

  // Nag interval.
  public const int NagInterval = 10;

  // Timer start
  public const float timerStart = 10f;

  // Timer add amount - Once building 2 is encountered, add 3 seconds to the timer, once 20 is reached, add 2 seconds, once 30 is reached
  // add 1 second.
  public const float timerAddBase = 3f;

  // Point value - this is the amount of points awarded for striking a person at level 0. 
  public const int PointValueBase = 10;

  // Maximum value a person can award when having a game length which qualifies.
  public const int PointValueMax = 50;

  // Additive component of point value - if this is increased past zero, then it will be the amount of points ADDED to 
  // PointValueBase.
  public const int PointValueAdd = 0;

  // Multiplier component of point value - if this is increased past 1, then it will be the amount of points MULTIPLIED by
  // PointValueBase.
  public const int PointValueMult = 1;

  // Number of points awarded for hitting a facecat.
  public const int ptValueFacecat = 30;

  // Number of points awarded for hitting a supercat.
  public const int ptValueSupercat = 30;

  // Number of points awarded for hitting an EdgyCat.
  public const int ptValueEdgyCat = 200;

  // Number of points deducated as a penalty for letting someone escape capture.  Not currently used.
  public const int personEscapePointPenalty = -10;

  // Amount of highest recent scores to store in static variable
  public const int NumberOfHighScoresToStore = 10;

  // New dynamic point penalty scheme:
  // Note: now points are deducted when a person encroaches the catcrew threshold.
  // For cat crew size 6:
  // Pass one person: no penalty.
  // Pass two people: -10.
  // Pass three people: -30.
  // For cat crew size 3:
  // Pass one person: no penalty.
  // Pass two people: -10.
  // Pass three people: -20.

  // Point penalty for the first person encroaching the catcrew threshold: 
  public const int personEscapePointPenaltyBase = 0;

  // Point penalty for successive persons encroaching the catcrew threshold:
  public const int personEscapePointPenaltyPerPerson = -10;

  // Level that the game starts on.  The the spawner speed is low (level > 9) then people will be especially slowly coming toward the player.
  public const int startingBldg = 0;

  // The absolute level you are on.  10 levels per building.
  public const int startingLvl = 0;

  // The level that the game should end upon completion.  Set this to -1 if you want the game to loop endlessly.
  public const int MaxLevel = -1;

  // The max level the chopper animation should be in terms of elevation.
  public const int MaxChopperLvl = 2;

  // Number of hits required to level up
  public const int NumberOfHitsPerLevel = 1;

  // The number of levels in reverse period.  Set to zero for no reverse gameplay.
  public const int NumberOfReverses = 0;

  // Level # that wind starts on
  public const int LevelToStartWind = 6;
  /// <summary>
  /// Delay in seconds before advancing to the next level.
  /// </summary>
  public const float advanceLevelDelay = 0.5f;

  // Building # that wind starts on (0-based)
  public const int bldgToStartWind = 1;

  // Building # that watchers start on (0-based)
  public const int bldgToStartTraffic = 2;

  // Starting wind speed
  public const int windBaseSpeed = 1;

  // Ending maximum wind speed
  public const int windMaxSpeed = 6;

  // Set the starting camera size.  In other words, the camera width.
  public const float CameraSizeStart = 1.14f;

  // Increment the camera size by this amount each time in each level to make a zoom out effect.
  public const float CameraSizeIncrement = 0.45f;

  // Camera position Y offset. In other words, the camera height.  Set to zero for no offset.
  public const float CameraPositionYStart = 0.71f;

  // Increment the camera position upward this amount on each level to make a zoom out effect.
  public const float CameraPositionYIncrement = 0.4f;

  // Increment the camera position horizontally to the right this amount when advancing to the next building.
  public const float CameraPositionXIncrement = 4.0f;

  // The value to increment the cameras Y position by on game over.
  public const float CameraPositionYIncrementGameOver = 0;

  // The target camera size on game over.
  public const float gameOverCamTargetSize = 0.8f;

  // Show every set of friends at increasing intervals.  The interval is computed in code.
  public static readonly List<int> LevelsToDoubleCameraIncrementForLevelsBuffer = new List<int>();

  // PersonSpawner (Friend) Y bounds (calc'd in code) will be incremented by this amount on each level.  Effectively, defines the new bounds when the camera's Y axis increments.
  public const float PersonSpawnerXIncrement = 0.5f;

  // Allows for the friends to show from off camera view from the left.  Set greater than zero
  // in order to move the calculated leftmost value by this amount to the left.
  public const float PersonSpawnerXBuffer = 0.10f;

  // Open door Y height (calc'd in code) will need to increase by a certain amount in order to stay open as the camera rises.
  public const float OpenLevelsYIncrement = 0.6f;

  // Define a magical zoom effect time of 1 second from bldg to bldg.  Should match chopper animation speed seamlessly too at the same time.
  public const float TotalZoomTimeInSeconds = 1.0f;

  // Define camera to smoothly pan to next building taking n-seconds.
  public const float bldgCamMoveTime = 2.5f;

  // Define a time during the camera move when the friends should start to move
  public const float bldgCamMoveYStartTime = 1.8f;

  // Define the time that the camera will take to transition from the finish to the gameover immovable camera.
  public const float gameOverCamMoveTime = 0.4f;

  // Define a time to pan back directly to the buildings default cam position on a respawn.
  public const float respawnCamMoveTime = 0.0f;

  // Define a delay between when the game over actually occurs and when the respawn camera should start moving.
  public const float respawnCamMoveDelay = 1f;

  // Define length of time between person spawns.
  public const float PersonIntervalSeconds = 1.9f;

  // Set initial velocity doubling bound.
  public const float VelocityLowBound = 0.5f;

  // Set terminal velocity doubling bound .
  public const float VelocityHighBound = 0.9f;

  // Set the animation speed boost for the friends.
  public const float AnimationSpeedFactor = 2.6f;

  // Set the velocity boost per successive impact.
  public const float PersonImpactVelocityIncreaseFactor = 2.0f;

  // Set the animation speed boost per successive impact.
  public const float PersonImpactAnimationSpeedIncreaseFactor = 1.6f;

  // Set Cat's Y spawn offset per the spawning person's Y value from calc'd mean Y val in PersonSpawner.cs.
  public const float catSpawnPosYDelta = 0.09f;

  // Move the cat up/away from the person when they have been target locked across the ground.  Creates the effect that the cat
  // “flipped off” the ground on contact.
  public const float InitialCatYOffset = 0.248f;

  // Do not show the cat until this many seconds (roughly) have passed so we can position the cat correctly.
  public const float CatInstantiationDelaySeconds = 0.1f;
  /// <summary>
  /// Delay in seconds before a cat is spawned again during the tutorial.
  /// </summary>
  public const float tutorialCatRespawnDelay = 1.0f;

  // Define the Y level that the ground is on (specific to the map used.)
  public const float GroundYLevel = 0.17f;

  // After some seconds, have all the cats fall to the ground and scurry away.  After certain seconds they will either have landed
  // from the KO or the scurry away.  At the end they will all be on the ground scurrying away.
  public const float CatScurryDelaySeconds = 1.0f;

  // Set the speed with which the cats will scurry away.  Note after scurrying for a certain amount of seconds the player will
  // earn a new batch of cats.
  public const float CatScurrySpeed = 10.0f;

  /// <summary>
  /// Local offsets for attaching cats to a person at the middle, front and back positions; front
  /// sits right of centre and back sits left.
  /// </summary>
  public const float catAttachMidPosY = 0.25f;
  public const float catAttachFrontPosX = 0.12f;
  public const float catAttachFrontPosY = 0.16f;
  public const float catAttachBackPosX = -0.14f;
  public const float catAttachBackPosY = 0.17f;

  /// <summary>
  /// Scales the wind speed values above before they are applied.
  /// </summary>
  public const float WindSpeedMultiplier = 0.5f;

  /// <summary>
  /// Number of cats per crew; the penalty examples above cover crews of 3 and 6.
  /// </summary>
  public const int catCrewSize = 3;

  // Set starting cat lives
  public const int startingCatLives = 0;

  // Set advanced building per level cat life bonus
  public const int advBldgCatLifeBonus = 1;

  /// <summary>
  /// Slow motion runs the game at 15% speed. The fixed timestep drops with it to 0.002, so the
  /// physics steps per unit of game time rise by about 6.7 times, keeping motion smooth.
  /// </summary>
  public const float SloMoTimeScale = 0.15f;
  /// <summary>
  /// Normal fixed timestep of about 1/75 second.
  /// </summary>
  public const float FixedTimestepStart = 0.013333f;
  public const float FixedTimestepSloMo = 0.002f;
  /// <summary>
  /// Slow motion is used only from this level on.
  /// </summary>
  public const int LevelSlomoStarts = 2;
  /// <summary>
  /// Time in seconds for the change into slow motion on a close call.
  /// </summary>
  public const float closeCallSloMoTransitionTime = 0.04f;
  /// <summary>
  /// Music pitch drops to 0.8 during slow motion; the pitch is stepped back by 0.02 per interval.
  /// </summary>
  public const float SloMoMusicPitch = 0.8f;
  public const float MusicPitchAddInterval = 0.02f;

}
