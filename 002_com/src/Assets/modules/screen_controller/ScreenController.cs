using System;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.modules.screen_controller {
  /// <summary>
  /// Shows one screen at a time and keeps the history of screens that back returns to.
  /// <para>
  /// Changing to a screen hides the current one (onLeave) and then shows the new one (onEnter).
  /// The left screen goes on top of the history, unless its recordInHistory says no. Changing to a
  /// screen that is in the history goes back to it and drops the screens above it. Changing to the
  /// current screen does nothing.
  /// </para>
  /// <para>
  /// A back click, from the device back key or a back screen event, goes first to the back
  /// handler (an open dialog closes), then to the current screen's handleBack; if neither takes it,
  /// the controller returns to the screen on top of the history, or does nothing when the history
  /// is empty. The device back key does nothing while ignoreBackClicks answers true; screen events
  /// do nothing while the current screen blocks them.
  /// </para>
  /// <para>
  /// A screen that is left and that back will not return to is disposed, and its associated scene
  /// is unloaded unless the new screen or a screen in the history lives in it. Unity cannot unload
  /// its only loaded scene, so then the empty scene is loaded in its place.
  /// </para>
  /// </summary>
  public class ScreenController<Screen, Event, ScreenEnum> where Screen : class, IScreen<ScreenEnum>, IDisposable {
    /// <summary>Asked on each press of the device back key; true makes the press do nothing.</summary>
    public delegate bool IgnoreBackClicks();

    readonly IRxRef<Screen> _currentScreen;
    public readonly IRxVal<Screen> currentScreen;

    /// <summary>The screens that back returns to; back returns to the last one.</summary>
    readonly List<Screen> history = new List<Screen>();
    readonly Act<Screen> onScreenShown;
    readonly string emptyScene;
    readonly Fn<bool> backHandler;
    readonly IgnoreBackClicks ignoreBackClicks;
    readonly ILog log;
    /// <summary>
    /// Events and back clicks that come in while one is being handled (a screen's onEnter can push
    /// one) wait here, so each is handled against a finished screen change.
    /// </summary>
    readonly Queue<Act> pending = new Queue<Act>();
    bool handling;

    /// <param name="onScreenShown">Called with each screen that is shown, the initial one too.</param>
    /// <param name="emptyScene">The name of a scene with nothing in it.</param>
    /// <param name="backHandler">Gets back clicks first; true when it dealt with the click.</param>
    public ScreenController(
      Act<Screen> onScreenShown, Screen initialScreen, string emptyScene, Subject<Event> eventStream,
      Fn<bool> backHandler, IgnoreBackClicks ignoreBackClicks = null, ILog log = null
    ) {
      this.onScreenShown = onScreenShown;
      this.emptyScene = emptyScene;
      this.backHandler = backHandler;
      this.ignoreBackClicks = ignoreBackClicks;
      this.log = log ?? Log.@default;
      _currentScreen = RxRef.a(initialScreen);
      currentScreen = _currentScreen;

      initialScreen.onEnter();
      onScreenShown(initialScreen);

      eventStream.subscribe(NeverDisposeDisposableTracker.instance, e => handle(() => onEvent(e)));
      ASync.EveryFrame(() => {
        if (Input.GetKeyDown(KeyCode.Escape)) handle(onBackKey);
        return true;
      });
    }

    void handle(Act action) {
      pending.Enqueue(action);
      if (handling) return;
      handling = true;
      try {
        while (pending.Count > 0) pending.Dequeue()();
      }
      finally {
        pending.Clear();
        handling = false;
      }
    }

    void onEvent(Event e) {
      var current = _currentScreen.value;
      if (current.blockScreenEvents.value) {
        if (log.isDebug()) log.debug($"ScreenController: {current.baseScreenName} blocks {e}, dropped");
        return;
      }
      if (e is IScreenEventChangeToScreen<Screen> change) changeTo(change.screen);
      else if (e is IScreenEventBackClicked) back();
    }

    void onBackKey() {
      if (ignoreBackClicks != null && ignoreBackClicks()) {
        if (log.isDebug()) log.debug("ScreenController: back key ignored");
        return;
      }
      back();
    }

    void back() {
      if (backHandler()) return;
      var current = _currentScreen.value;
      if (current.handleBack()) return;
      if (history.Count == 0) {
        if (log.isDebug()) log.debug($"ScreenController: no screen to go back to from {current.baseScreenName}");
        return;
      }
      var previous = history[history.Count - 1];
      history.RemoveAt(history.Count - 1);
      show(previous, new List<Screen> { current });
    }

    void changeTo(Screen next) {
      var current = _currentScreen.value;
      if (next == current) return;
      var dropped = new List<Screen>();
      var idx = history.FindIndex(screen => screen == next);
      if (idx >= 0) {
        dropped.Add(current);
        dropped.AddRange(history.Skip(idx + 1).Reverse());
        history.RemoveRange(idx, history.Count - idx);
      }
      else if (current.recordInHistory(next)) history.Add(current);
      else dropped.Add(current);
      show(next, dropped);
    }

    /// <param name="dropped">Screens that leave for good; the current screen is the first when it is one of them.</param>
    void show(Screen next, List<Screen> dropped) {
      var current = _currentScreen.value;
      if (log.isDebug()) log.debug($"ScreenController: {current.baseScreenName} -> {next.baseScreenName}");
      current.onLeave();
      foreach (var screen in dropped) {
        screen.Dispose();
        foreach (var scene in screen.associatedScene) {
          if (!sceneInUse(scene.sceneName, next)) unloadScene(scene.sceneName);
        }
      }
      _currentScreen.value = next;
      next.onEnter();
      onScreenShown(next);
    }

    bool sceneInUse(string sceneName, Screen next) =>
      history.Append(next).Any(screen => screen.associatedScene.exists(scene => scene.sceneName == sceneName));

    void unloadScene(string sceneName) {
      var scene = SceneManager.GetSceneByName(sceneName);
      if (!scene.isLoaded) return;
      if (SceneManager.sceneCount > 1) SceneManager.UnloadSceneAsync(scene);
      else SceneManager.LoadSceneAsync(emptyScene, LoadSceneMode.Single);
    }
  }
}
