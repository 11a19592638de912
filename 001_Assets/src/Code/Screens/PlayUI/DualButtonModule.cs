using System;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.unity_serialization;
using InControl;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.PlayUI {
  /// <summary>A left and a right button, held to tilt the car that way; the controller's actions hold them too.</summary>
  public class DualButtonModule : MonoBehaviour {
    [SerializeField, NotNull] GameObject _left, _right;
    [SerializeField, NotNull] Image[] _controllerTiltImages = new Image[0];

    public Image[] controllerTiltImages => _controllerTiltImages;

    public class Init {
      public readonly DualButtonModule backing;
      readonly PlayUI.PlayUIButton left, right;
      bool buttonsEnabled = true;

      public Init(
        MonoBehaviour mono, DualButtonModule backing, IList<PlayerAction> leftActions, IList<PlayerAction> rightActions,
        System.Fn<bool> isActive
      ) {
        this.backing = backing;
        left = new PlayUI.PlayUIButton(mono, new[] { backing._left }, leftActions, isActive: () => buttonsEnabled && isActive());
        right = new PlayUI.PlayUIButton(mono, new[] { backing._right }, rightActions, isActive: () => buttonsEnabled && isActive());
      }

      /// <summary>-1 while only the left button is held, 1 while only the right one is, else 0.</summary>
      public float value => (right.isDown ? 1 : 0) - (left.isDown ? 1 : 0);

      public void enableButtons(bool enabled) => buttonsEnabled = enabled;
    }
  }

  [Serializable] public class DualButtonOption : UnityOption<DualButtonModule> {}
}
