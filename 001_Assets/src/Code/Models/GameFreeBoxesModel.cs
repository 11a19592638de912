using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Models {
  /// <summary>
  /// Surprise boxes the player holds without paying for them. Like coins, the saved count changes
  /// at once and the shown count follows when the animation lands.
  /// </summary>
  public class GameFreeBoxesModel {
    public const string PREF_KEY = "free-boxes";

    readonly CurrencyModel boxes = new CurrencyModel(PREF_KEY);

    public int savedBoxes {
      get { return boxes.savedValue; }
      set { boxes.savedValue = value; }
    }

    public int viewBoxes {
      get { return boxes.viewValue; }
      set { boxes.viewValue = value; }
    }

    public IRxVal<int> rxBoxes => boxes.rx;
  }
}
