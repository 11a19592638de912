using System;
using com.beltelor.LORVARELLib.Pools;
using UnityEngine;

namespace Assets.Code.Screens.Dialog {
  /// <summary>
  /// A dialog object borrowed from the dialogs' pool; disposing of the window gives the object back.
  /// </summary>
  public class FloatingWindow : IDisposable {
    readonly GameObjectPool<DialogBinding> pool;
    protected readonly DialogBinding binding;

    public GameObject gameObject => binding.gameObject;

    /// <param name="size">A zero size keeps the size that the dialog prefab has.</param>
    protected FloatingWindow(GameObjectPool<DialogBinding> pool, Vector2 size) {
      this.pool = pool;
      binding = pool.borrow();
      if (size != Vector2.zero) ((RectTransform) binding.transform).sizeDelta = size;
    }

    /// <summary>A window that shows the text only: no buttons, input or overlay.</summary>
    public static FloatingWindow a(string text, GameObjectPool<DialogBinding> pool, Vector2 size) {
      var window = new FloatingWindow(pool, size);
      window.binding.setupForFloatingWindow(text);
      return window;
    }

    public void Dispose() => pool.release(binding);
  }
}
