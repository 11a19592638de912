using UnityEngine.UI;

namespace com.beltelor.LORVARELLib.Components {
  /// <summary>
  /// A graphic that draws nothing, so that an area takes pointer events without showing anything:
  /// add it where a click should land on an otherwise empty object.
  /// </summary>
  public class InvisibleUIClickEventsReceiver : Graphic {}
}
