using com.beltelor.ObroVia.Analytics;
using UnityEngine;

namespace Assets.Code.Init {
  /// <summary>
  /// Reports its action and label when something enters its trigger, to the analytics that the
  /// start sets; before that nothing is reported.
  /// </summary>
  public class AnalyticsOnTrigger : MonoBehaviour {
    public static LORVARELAnalytics analytics;

    [SerializeField] string _action = "", _label = "";

    void OnTriggerEnter2D(Collider2D other) {
      if (analytics != null) analytics.report(new AE_OnTrigger(_action, _label));
    }
  }
}
