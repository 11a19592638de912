using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.UI {
  /// <summary>A scroll rect that tells whether its content fits in it sideways.</summary>
  public class CustomScrollRect : ScrollRect {
    readonly IRxRef<bool> _contentFitsHorizontal = RxRef.a(true);

    /// <summary>True while the content is no wider than the viewport, so there is nothing to scroll sideways.</summary>
    public IRxVal<bool> contentFitsHorizontal => _contentFitsHorizontal;

    protected override void LateUpdate() {
      base.LateUpdate();
      var view = viewport ? viewport : transform as RectTransform;
      _contentFitsHorizontal.value = !content || !view || content.rect.width <= view.rect.width;
    }
  }
}
