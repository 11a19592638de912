/*
 * Scene component that holds prefab references for shared UI: the back button, the dialog, the
 * world select button, the buy-all banner and an optional revive popup.
 */
using System;
using Assets.Code.Configuration;
using Assets.Code.GameType;
using Assets.Code.Screens;
using Assets.Code.Screens.Bindings;
using Assets.Code.Weapons;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.GameType {
  public class GamePrefabs : MonoBehaviour {
    [NotNull] public RectTransform backButton;
    /// <summary>
    /// Wraps the serialized popup in a TagPrefab when it is set. When it is not set, the result
    /// stays None.
    /// </summary>
    public Option<TagPrefab<RevivePopupBinding>> revivePopupPrefab =>
      _revivePopupPrefab.value.map(TagPrefab.a);

    [SerializeField, NotNull] UnityOptionRevivePopupBinding _revivePopupPrefab;
    public WorldButton worldSelectButtonPrefab => _worldSelectButtonPrefab;
    public BuyAllBanner buyAllBannerPrefab => _buyAllBannerPrefab;

    [NotNull] public DialogBinding dialogPrefab;
    [SerializeField, NotNull] WorldButton _worldSelectButtonPrefab;
    [SerializeField, NotNull] BuyAllBanner _buyAllBannerPrefab;

    /// <summary>
    /// A concrete, non-generic subclass lets Unity serialize the optional popup field.
    /// </summary>
    [Serializable]
    class UnityOptionRevivePopupBinding : UnityOption<RevivePopupBinding> { }
  }
}
