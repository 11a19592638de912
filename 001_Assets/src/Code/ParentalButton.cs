/*
 * Exposes a text label for a parental button and has no behaviour of its own.
 */
using Assets.modules.code_events.Events;
using com.beltelor.LORVARELLib.unity_serialization;
using UnityEngine;
using UnityEngine.Events;
using JetBrains.Annotations;
using UnityEngine.UI;

namespace Assets.Code {
  public class ParentalButton : MonoBehaviour {
    public Text label;
  }
}
