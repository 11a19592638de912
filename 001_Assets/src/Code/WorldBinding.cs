using System.Collections.Generic;
using Assets.Code.Cars;
using Assets.Code.Models;
using com.beltelor.ObroVia.LocalNotifications;
using com.beltelor.LORVARELLib.Data;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code {
  /// <summary>
  /// A world's data asset: its shown name, the prefix its saved values are kept under, its levels
  /// and extra levels, its cars and how many of them are playable without unlocking.
  /// </summary>
  [CreateAssetMenu(menuName = "Game/World")]
  public class WorldBinding : ScriptableObject {
    [SerializeField, NotNull] string _worldName = "";
    [SerializeField, NotNull] string _prefix = "";
    [SerializeField] int _numberOfLevels;
    [SerializeField, NotNull] CarBinding[] _cars = new CarBinding[0];
    [SerializeField] int _unlockedCarCount;
    [SerializeField, NotNull] List<ExtraLevelId> _extraLevels = new List<ExtraLevelId>();
    [SerializeField, NotNull] RuntimeSceneRef _levelScene = new RuntimeSceneRef();
    [SerializeField] bool _solvoNor;
    [SerializeField] NotificationTexts _notificationTexts = new NotificationTexts("A new world is open!", "Come and drive in it now.");

    public string worldName => _worldName;
    public string prefix => _prefix;
    public int numberOfLevels => _numberOfLevels;
    /// <summary>The world's cars in the order they are shown.</summary>
    public IList<CarBinding> cars => _cars;
    /// <summary>The first this many cars of the world can be played while still locked.</summary>
    public int unlockedCarCount => _unlockedCarCount;
    public IList<ExtraLevelId> extraLevels => _extraLevels;
    /// <summary>The scene of the world's levels; the level sets itself up for the number it is loaded with.</summary>
    public RuntimeSceneRef levelScene => _levelScene;
    /// <summary>The world is played SolvoNor's way: with weapons, and a level's end shows the gems collected and the experience won.</summary>
    public bool solvoNor => _solvoNor;
    /// <summary>What the notification says when the world unlocks.</summary>
    public NotificationTexts notificationTexts => _notificationTexts;
  }
}
