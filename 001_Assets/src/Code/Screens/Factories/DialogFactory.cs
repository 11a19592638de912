using Assets.Code.Screens.Dialog;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Pools;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens.Factories {
  /// <summary>
  /// Shows the game's dialogs on the foreground canvas. They all come from one pool of copies of the
  /// dialog prefab, which the dialogs that callers run themselves are given too.
  /// </summary>
  public class DialogFactory {
    public readonly GameObjectPool<DialogBinding> pool;

    public DialogFactory(Canvas canvas, DialogBinding dialogPrefab) {
      var parent = canvas.transform;
      pool = GameObjectPool.a(GameObjectPool.Init<DialogBinding>.withReparenting(
        nameof(DialogFactory),
        () => dialogPrefab.clone(parent: parent),
        // A dialog given back may have been moved out of sight or placed elsewhere; each one is
        // handed out on top of the canvas, placed as the prefab is.
        reset: dialog => {
          var t = dialog.transform;
          t.SetParent(parent, false);
          t.SetAsLastSibling();
          t.localPosition = dialogPrefab.transform.localPosition;
          t.localScale = dialogPrefab.transform.localScale;
          if (t is RectTransform rt && dialogPrefab.transform is RectTransform prefabRt) {
            rt.anchorMin = prefabRt.anchorMin;
            rt.anchorMax = prefabRt.anchorMax;
            rt.sizeDelta = prefabRt.sizeDelta;
            rt.anchoredPosition = prefabRt.anchoredPosition;
          }
        },
        dontDestroyOnLoad: false,
        parent: parent
      ));
    }

    /// <summary>A message with one button that closes it; back closes it too.</summary>
    public ModalDialog createShortInfo(
      string text, string buttonText, ModalDialog.ButtonType buttonType, Vector2 size = new Vector2()
    ) => ModalDialog.run(
      text, new ModalDialog.ButtonData(buttonText, buttonType).thiz().t<ModalDialog.ButtonData>(),
      pool, ModalDialog.BA_NoOp.instance, size: size
    );

    /// <summary>A question with a negative and a positive answer, in that order.</summary>
    public ModalDialog createQuestion(
      string text, ModalDialog.ButtonData yesButton, ModalDialog.ButtonData noButton,
      ModalDialog.ButtonAction onBackPressed
    ) => ModalDialog.run(text, F.these(noButton, yesButton), pool, onBackPressed);

    /// <summary>
    /// Asks and emits the answer once the dialog has closed: true for yes, false for no or back.
    /// </summary>
    public IObservable<bool> createQuestion(string text, string yes, string no) {
      var answer = new Subject<bool>();
      var noAction = new ModalDialog.BA_Code(() => answer.push(false));
      createQuestion(
        text,
        yesButton: new ModalDialog.ButtonData(yes, ModalDialog.ButtonType.POSITIVE, new ModalDialog.BA_Code(() => answer.push(true))),
        noButton: new ModalDialog.ButtonData(no, ModalDialog.ButtonType.NEGATIVE, noAction),
        onBackPressed: noAction
      );
      return answer;
    }
  }
}
