/*
 * Declares a serializable scene reference whose loaded scene is expected to expose a
 * MatchShapesScreenBinding component, so the match-shapes mini game scene can be referenced and
 * loaded like other screens.
 */
using System;
using Assets.modules.code_events.Events;
using Assets.Code.Cars;
using Assets.Code.Cars.Customizable;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using AdvancedInspector;
using Code.Screens.MiniGames;
using DG.Tweening;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Collection;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.unity_serialization;
using JetBrains.Annotations;
using Assets.Code.Utils;
using Assets.modules.screen_controller;
using com.beltelor.LORVARELLib.validations;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Code.MiniGames {
  /// <summary>
  /// A non-generic concrete subclass of the generic scene reference, marked Serializable so a field
  /// can hold it.
  /// </summary>
  [Serializable]
  public class MatchShapesGameSceneRef: RuntimeSceneRefWithComponent<MatchShapesScreenBinding> { }
}
