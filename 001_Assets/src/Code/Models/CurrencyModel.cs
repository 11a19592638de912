/*
 * Keeps a non-negative integer amount as a saved player preference plus a separate reactive view
 * value, which starts at the saved amount and can lag behind it until refreshViewValue copies the
 * saved amount across.
 */
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Models {
  public class CurrencyModel {
    protected readonly PrefVal<int> saved;
    protected readonly IRxRef<int> viewRx;

    public IRxVal<int> savedRx { get { return saved; } }
    public IRxVal<int> rx { get { return viewRx; } }

    public CurrencyModel(string prefKey) {
      saved = PrefVal.player.integer(prefKey, 0);
      viewRx = RxRef.a(saved.value);
    }

    public int savedValue {
      get { return saved.value; }
      set { saved.value = Mathf.Max(value, 0); }
    }

    public int viewValue {
      get { return viewRx.value; }
      set { viewRx.value = Mathf.Max(value, 0); }
    }

    public void refreshViewValue() { viewValue = savedValue; }
    /// <summary>
    /// Setting this writes both values, so they match, while reading returns only the saved one.
    /// </summary>
    public int value { get { return savedValue; } set { savedValue = value; viewValue = value; } }
    public static void saveOnDisk() { PlayerPrefs.Save(); }
  }
}
