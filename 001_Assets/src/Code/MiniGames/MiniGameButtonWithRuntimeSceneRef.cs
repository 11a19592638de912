/*
 * Generic base that pairs a mini-game select button with a scene reference of type A; concrete
 * subclasses fix A so Unity can serialize the pair.
 */
using System;
using com.beltelor.LORVARELLib.Data;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.MiniGames {
  [Serializable]
  public abstract class MiniGameButtonWithRuntimeSceneRef<A> where A : RuntimeSceneRef {
    [SerializeField, NotNull] MiniGameSelectButton _button;
    [SerializeField, NotNull] A _sceneRef;

    public MiniGameSelectButton button => _button;
    public A sceneRef => _sceneRef;
  }
}
