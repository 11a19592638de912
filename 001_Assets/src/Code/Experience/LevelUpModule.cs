using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Tween.fun_tween;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Experience {
  /// <summary>
  /// Holds the serialized experience settings and binding prefab; the nested Init builds the live
  /// experience and level state from them.
  /// </summary>
  public class LevelUpModule : ScriptableObject {
    [UsedImplicitly, SerializeField, NotNull] ExperienceModule _experienceModule;
    [UsedImplicitly, SerializeField, NotNull] ExperienceBinding _experienceBinding;

    public ExperienceModule experienceModule { get { return _experienceModule; } }

    public class Init : IDisposable {

      const float CROWN_SCALE = 1.5f;

      public ExperienceModule expModule { get { return backing._experienceModule; } }

      protected readonly CurrencyModel experienceModel;
      protected readonly CurrencyModel playerLevelModel;
      protected readonly ExperienceBinding.Init expBindingInit;
      public readonly IRxVal<int> playerLevelView;
      protected readonly IDisposableTracker dt = new DisposableTracker();
      readonly LevelUpModule backing;

      /// <summary>
      /// Timelines waiting to play in order; animRunning is true while one from this queue is
      /// playing.
      /// </summary>
      readonly Queue<TweenManager> animQueue = new Queue<TweenManager>();
      bool animRunning;

      public Init(LevelUpModule backing, Transform bindingParent) {
        this.backing = backing;
        playerLevelModel = new CurrencyModel("player-level");
        experienceModel = new CurrencyModel("current-experience");
        // The view is 1-based: a stored level of 0 shows as 1.
        playerLevelView =
          playerLevelModel.rx.map(lvl => lvl + 1);
        expBindingInit = new ExperienceBinding.Init(
          backing._experienceBinding.clone(parent: bindingParent)
        );

        // The bar fill is exp divided by the next level's requirement at the shown level; with no
        // next level it stays full at 1.
        experienceModel.rx.subscribe(dt, exp =>
          expBindingInit.refreshExp(expForNextLevelView.fold(1f, next => exp / (float) next))
        );
        // Shows "MAX" when the shown level has no next-level requirement.
        playerLevelModel.rx.subscribe(dt, lvl =>
          expBindingInit.setLevelText(expForNextLevelView.fold(() => "MAX", _ => (lvl + 1).ToString()))
        );

        DConsole.OnShow onShow = dc => {
          var registrar = dc.registrarFor("Unlock stuff");
          registrar.register("Increase Level", () => playerLevelModel.savedValue++);
          registrar.register("Add 1000 exp", () => addExperience(1000));
        };
        DConsole.instance.onShow += onShow;
        // Removes the console hook when dt is disposed.
        dt.track(() => DConsole.instance.onShow -= onShow);
      }

      public void setExpBindingActive(bool active) => expBindingInit.setActive(active);

      /// <summary>
      /// Empty once the stored level has no entry in playerLevelExp, which is how the code detects
      /// max level.
      /// </summary>
      Option<uint> expForNextLevel =>
        expModule.playerLevelExp.a.get(playerLevelModel.value);

      Option<uint> expForNextLevelView =>
        expModule.playerLevelExp.a.get(playerLevelModel.viewValue);

      /// <summary>
      /// Drives only the displayed experience, rounded each step, so the bar can lag behind the
      /// saved value.
      /// </summary>
      TweenTimelineElement tweenExp(float from, float to, float duration) =>
        Tweener.tweenFloat(from, to, Eases.linear, duration, f => experienceModel.viewValue = Mathf.RoundToInt(f));

      /// <summary>
      /// Grows the level crown over 0.6s, switches the shown level at full size, holds it 1s, then
      /// shrinks it back over 0.4s.
      /// </summary>
      TweenTimelineElement tweenLevel(int level) =>
        TweenTimeline.Builder.create()
          .append(Tweener.tweenScaleRelative(expBindingInit.levelTransform, Vector2.one * CROWN_SCALE, Eases.quadOut, 0.6f))
          .append(new TweenCallback(_ => playerLevelModel.viewValue = level))
          .appendWithDelay(1.second(),
            Tweener.tweenScale(expBindingInit.levelTransform, Vector2.one * CROWN_SCALE, Vector2.one, Eases.linear, 0.4f)
        ).build();

      public void addExperience(uint exp) {
        var viewExp = experienceModel.savedValue;
        // Saved values update at once while one timeline replays the change. Example: thresholds
        // 100 then 200, saved 50, add 300. The bar goes 50→100 and the level goes up, leaving 250.
        // Then 0→200 and the level goes up again, leaving 50. That 50 plays 0→50 if the level has
        // a next threshold, and is saved as the experience.
        var remExp = experienceModel.savedValue + exp.toIntClamped();
        // At max level nothing is queued and the saved experience is left unchanged.
        if (expForNextLevel.isSome) {
          var timeline = TweenTimeline.Builder.create();
          var expLeft = remExp;
          for (var i = 0; expForNextLevel.isSome; i++) {
            var finishedLevelExp = expForNextLevel.__unsafeGetValue.toIntClamped();
            var finishing = finishedLevelExp <= expLeft;
            timeline.append(tweenExp(i == 0 ? viewExp : 0, finishing ? finishedLevelExp : expLeft, 1f));
            if (finishing) {
              playerLevelModel.savedValue++;
              timeline.append(tweenLevel(playerLevelModel.savedValue));
              expLeft -= finishedLevelExp;
            }
            else {
              break;
            }
          }
          experienceModel.savedValue = expLeft;
          // fun_tween will clear the listeners after the TM is completed. Means that a new TM needs
          // to be added each time exp is added.
          animQueue.Enqueue(timeline.build().managed());
        }

        // While a chain is playing, the new timeline waits in the queue.
        if (!animRunning) {
          animateRecursive();
        }
      }

      /// <summary>
      /// Each timeline's end starts the next one. An empty queue ends the chain and re-syncs the
      /// displayed experience.
      /// </summary>
      void animateRecursive() {
        if (animQueue.Any()) {
          animRunning = true;
          animQueue.Dequeue()
            .play().onEnd.toFuture().onComplete(_ => animateRecursive());
        }
        else {
          animRunning = false;
          experienceModel.refreshViewValue();
        }
      }

      /// <summary>
      /// Disposing dt first drops the subscriptions and the console hook. The binding is disposed
      /// after that.
      /// </summary>
      public void Dispose() {
        dt.Dispose();
        expBindingInit.Dispose();
      }
    }

  }
}
