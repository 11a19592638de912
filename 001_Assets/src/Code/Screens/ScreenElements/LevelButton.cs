using Assets.Code.Models;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.ScreenElements {
  /// <summary>A level's button: its name, and a lock while the level is locked. A tap picks the level.</summary>
  public class LevelButton : MonoBehaviour {
    [SerializeField, NotNull] Text _levelText;
    [SerializeField, NotNull] GameObject _locked;

    LevelModel level;

    public Text levelText => _levelText;

    public void init(LevelModel level) {
      this.level = level;
      this.uiClick().subscribe(gameObject, _ => level.pick());
      refresh();
    }

    public void refresh() => _locked.SetActive(!level.isUnlocked);
  }
}
