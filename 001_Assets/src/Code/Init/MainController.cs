/*
 * Bundles twenty dependencies (cameras, scene renderers, a music player, reactive flags, promises,
 * car factories and consent data) into one immutable argument object. The constructor fills it
 * once and exposes each dependency as a readonly field. Equality, hashing and ToString all walk
 * the same twenty fields. Two instances built from the same references therefore compare equal and
 * hash alike, and == follows that value equality rather than reference identity.
 */
using System;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Utilities;
using DG.Tweening;
using UnityEngine;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.ObroVia.Analytics;
using Assets.Code.Cars.Customizable;
using Assets.Code.Models;
using com.beltelor.ObroVia.Components.MouseCursor;
using Assets.modules.module_sounds;
using Assets.Code.Cars.assets;
using com.beltelor.ObroVia.user_consent;
namespace Assets.Code.Init {
  /// <summary>
  /// All fields are readonly and assigned only in the constructor, so an instance cannot change
  /// after creation. Its hash therefore stays stable in a hash-based collection, as long as the
  /// referenced objects' own hashes stay stable.
  /// </summary>
  public class MainControllerCommonArgs : IEquatable<MainControllerCommonArgs> {
    public readonly IDisposableTracker tracker;
    public readonly StageReporting<InitStageName> stageReporting;
    public readonly ITiming timing;
    public readonly GameType.DataForGameType gameData;
    public readonly SpriteRenderer background;
    public readonly Ferr2DT_PathTerrain menuTerrain;
    public readonly BackgroundMusicPlayer backgroundMusicPlayer;
    public readonly ModelsInitPart modelsInitPart;
    public readonly Camera canvasCamera;
    public readonly ControllerMouseCursor.Init controllerMouseCursor;
    public readonly IRxRef<bool> cmcInScreens;
    public readonly Transform gyroBackground;
    public readonly Camera mainCamera;
    public readonly Promise<Action> onInitializationFinishedP;
    public readonly Promise<Fn<CurrentScreenInfo>> screenDataP;
    public readonly IRxVal<bool> subscriptionActive;
    public readonly CarMaterialFactory carMaterialFactory;
    public readonly CarsSkinModel.Factory carSkinModelFactory;
    public readonly CarAudioDataSO defaultCarDriveAudio;
    public readonly DataCollectionConsent lawSet;

    /// <summary>
    /// No argument is checked: nulls are stored as given, and GetHashCode, Equals and ToString all
    /// tolerate null fields.
    /// </summary>
    public MainControllerCommonArgs(
      IDisposableTracker tracker, StageReporting<InitStageName> stageReporting, ITiming timing,
      GameType.DataForGameType gameData,
      SpriteRenderer background, Ferr2DT_PathTerrain menuTerrain, BackgroundMusicPlayer backgroundMusicPlayer,
      ModelsInitPart modelsInitPart, Camera canvasCamera, ControllerMouseCursor.Init controllerMouseCursor,
      IRxRef<bool> cmcInScreens, Transform gyroBackground, Camera mainCamera,
      Promise<Action> onInitializationFinishedP, Promise<Fn<CurrentScreenInfo>> screenDataP,
      IRxVal<bool> subscriptionActive,
      CarMaterialFactory carMaterialFactory, CarsSkinModel.Factory carSkinModelFactory, CarAudioDataSO defaultCarDriveAudio,
      DataCollectionConsent lawSet
    ) {
      this.tracker = tracker;
      this.stageReporting = stageReporting;
      this.timing = timing;
      this.gameData = gameData;
      this.background = background;
      this.menuTerrain = menuTerrain;
      this.backgroundMusicPlayer = backgroundMusicPlayer;
      this.modelsInitPart = modelsInitPart;
      this.canvasCamera = canvasCamera;
      this.controllerMouseCursor = controllerMouseCursor;
      this.cmcInScreens = cmcInScreens;
      this.gyroBackground = gyroBackground;
      this.mainCamera = mainCamera;
      this.onInitializationFinishedP = onInitializationFinishedP;
      this.screenDataP = screenDataP;
      this.subscriptionActive = subscriptionActive;
      this.carMaterialFactory = carMaterialFactory;
      this.carSkinModelFactory = carSkinModelFactory;
      this.defaultCarDriveAudio = defaultCarDriveAudio;
      this.lawSet = lawSet;
    }

    /// <summary>
    /// Lists every field by name. A null field interpolates as an empty string, so it shows as, for
    /// example, "lawSet: )".
    /// </summary>
    public override string ToString() =>
      $"MainControllerCommonArgs(tracker: {tracker}, stageReporting: {stageReporting}, timing: {timing}, gameData: {gameData}, background: {background}, menuTerrain: {menuTerrain}, backgroundMusicPlayer: {backgroundMusicPlayer}, modelsInitPart: {modelsInitPart}, canvasCamera: {canvasCamera}, controllerMouseCursor: {controllerMouseCursor}, cmcInScreens: {cmcInScreens}, gyroBackground: {gyroBackground}, mainCamera: {mainCamera}, onInitializationFinishedP: {onInitializationFinishedP}, screenDataP: {screenDataP}, subscriptionActive: {subscriptionActive}, carMaterialFactory: {carMaterialFactory}, carSkinModelFactory: {carSkinModelFactory}, defaultCarDriveAudio: {defaultCarDriveAudio}, lawSet: {lawSet})";

    /// <summary>
    /// Folds the fields in declaration order with hash = hash * 397 ^ fieldHash, starting from 0,
    /// where a null field contributes 0. Example: if only tracker is set, with hash 5, and all
    /// other fields are null, the tracker step gives 5. Each of the 19 later steps multiplies by
    /// 397 and XORs 0, yielding 5 * 397^19 wrapped to 32 bits. Reordering the steps changes every
    /// hash.
    /// </summary>
    public override int GetHashCode() {
      // unchecked makes the multiplications wrap around instead of throwing OverflowException when
      // the project compiles with overflow checking on.
      unchecked {
        var hashCode = 0;
        hashCode = (hashCode * 397) ^ (tracker == null ? 0 : tracker.GetHashCode());
        hashCode = (hashCode * 397) ^ (stageReporting == null ? 0 : stageReporting.GetHashCode());
        hashCode = (hashCode * 397) ^ (timing == null ? 0 : timing.GetHashCode());
        hashCode = (hashCode * 397) ^ (gameData == null ? 0 : gameData.GetHashCode());
        hashCode = (hashCode * 397) ^ (background == null ? 0 : background.GetHashCode());
        hashCode = (hashCode * 397) ^ (menuTerrain == null ? 0 : menuTerrain.GetHashCode());
        hashCode = (hashCode * 397) ^ (backgroundMusicPlayer == null ? 0 : backgroundMusicPlayer.GetHashCode());
        hashCode = (hashCode * 397) ^ (modelsInitPart == null ? 0 : modelsInitPart.GetHashCode());
        hashCode = (hashCode * 397) ^ (canvasCamera == null ? 0 : canvasCamera.GetHashCode());
        hashCode = (hashCode * 397) ^ (controllerMouseCursor == null ? 0 : controllerMouseCursor.GetHashCode());
        hashCode = (hashCode * 397) ^ (cmcInScreens == null ? 0 : cmcInScreens.GetHashCode());
        hashCode = (hashCode * 397) ^ (gyroBackground == null ? 0 : gyroBackground.GetHashCode());
        hashCode = (hashCode * 397) ^ (mainCamera == null ? 0 : mainCamera.GetHashCode());
        hashCode = (hashCode * 397) ^ (onInitializationFinishedP == null ? 0 : onInitializationFinishedP.GetHashCode());
        hashCode = (hashCode * 397) ^ (screenDataP == null ? 0 : screenDataP.GetHashCode());
        hashCode = (hashCode * 397) ^ (subscriptionActive == null ? 0 : subscriptionActive.GetHashCode());
        hashCode = (hashCode * 397) ^ (carMaterialFactory == null ? 0 : carMaterialFactory.GetHashCode());
        hashCode = (hashCode * 397) ^ (carSkinModelFactory == null ? 0 : carSkinModelFactory.GetHashCode());
        hashCode = (hashCode * 397) ^ (defaultCarDriveAudio == null ? 0 : defaultCarDriveAudio.GetHashCode());
        hashCode = (hashCode * 397) ^ (lawSet == null ? 0 : lawSet.GetHashCode());
        return hashCode;
      }
    }

    /// <summary>
    /// A null other gives false. Otherwise each pair goes through static object.Equals, which is
    /// true when both are null, both are the same reference, or the left field's Equals accepts the
    /// right. The &amp;&amp; chain stops at the first differing field, and unlike the object
    /// overload it has no same-reference shortcut.
    /// </summary>
    public bool Equals(
      MainControllerCommonArgs other
    ) => !ReferenceEquals(null, other) && Equals(tracker, other.tracker) && Equals(stageReporting, other.stageReporting) && Equals(timing, other.timing) && Equals(gameData, other.gameData) && Equals(background, other.background) && Equals(menuTerrain, other.menuTerrain) && Equals(backgroundMusicPlayer, other.backgroundMusicPlayer) && Equals(modelsInitPart, other.modelsInitPart) && Equals(canvasCamera, other.canvasCamera) && Equals(controllerMouseCursor, other.controllerMouseCursor) && Equals(cmcInScreens, other.cmcInScreens) && Equals(gyroBackground, other.gyroBackground) && Equals(mainCamera, other.mainCamera) && Equals(onInitializationFinishedP, other.onInitializationFinishedP) && Equals(screenDataP, other.screenDataP) && Equals(subscriptionActive, other.subscriptionActive) && Equals(carMaterialFactory, other.carMaterialFactory) && Equals(carSkinModelFactory, other.carSkinModelFactory) && Equals(defaultCarDriveAudio, other.defaultCarDriveAudio) && Equals(lawSet, other.lawSet);

    /// <summary>
    /// Null and same-reference are settled first. Any other object must be a
    /// MainControllerCommonArgs, including a subclass instance, before the field comparison runs.
    /// </summary>
    public override bool Equals(
      object obj
    ) {
      if (obj == null) return false;
      if (ReferenceEquals(this, obj)) return true;
      return obj is MainControllerCommonArgs args && Equals(args);
    }

    /// <summary>
    /// Static object.Equals returns true for two nulls and false for one null, otherwise it calls
    /// left.Equals(object), so == compares field by field rather than by reference.
    /// </summary>
    public static bool operator ==(
      MainControllerCommonArgs left, MainControllerCommonArgs right
    ) => Equals(left, right);

    /// <summary>
    /// Exact negation of ==, so the two operators never disagree.
    /// </summary>
    public static bool operator !=(
      MainControllerCommonArgs left, MainControllerCommonArgs right
    ) => !Equals(left, right);
  }

  public class MainController  {
  }
}
