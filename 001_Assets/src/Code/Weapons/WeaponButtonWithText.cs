/*
 * Wraps a WeaponButton with level and price labels, an upgrade button and a block bar that shows
 * upgrade progress. Its Init builds the inner button's Init and rewrites both labels each time the
 * model's level changes. It also derives bar refresh data from the level and the lock flag and
 * hands that stream to the bar's own Init. Disposing Init disposes only that bar binding; the
 * label subscription is tied to the component's GameObject instead.
 */
using System;
using System.Linq;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.validations;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using static com.beltelor.LORVARELLib.Extensions.IListExts;

namespace Assets.Code.Weapons {
  using com.beltelor.LORVARELLib.Reactive;
  public class WeaponButtonWithText : MonoBehaviour {
    [SerializeField] [NotNull] private WeaponButton _weaponButton;
    [SerializeField] [NotNull] private Text _lockedText;
    [SerializeField] [NotNull] private Text level;
    [SerializeField] [NotNull] private Text price;
    [SerializeField] [NotNull] private UIClickForwarder _upgradeBtn;

    [SerializeField] [NotNull] private WeaponUpgradeBlockBar blockBar;
    [SerializeField] private WeaponBarElement.BarColor inactiveColor;
    [SerializeField, NonEmpty]  private WeaponBarElement.BarColor[] activeColors;
    [SerializeField, NotNull] private GameObject iconGO;
    [SerializeField, NotNull] private GameObject outlineAnimation;

    public UIClickForwarder upgradeBtn => _upgradeBtn;

    public class Init : IDisposable {
      public readonly WeaponButtonWithText backing;
      private readonly WeaponUpgradeBlockBar.Init blockBarInit;
      public readonly WeaponButton.Init init;

      public Text lockedText => backing._lockedText;

      
      public IObservable<Unit> onUpgradeClick => backing._upgradeBtn.onClick;

      public Init(WeaponButtonWithText backing, WeaponModel model) {
        this.backing = backing;
        init = new WeaponButton.Init(backing._weaponButton, model);
        model.upgradeLevel.subscribe(backing.gameObject, l => {
          // The stored level is zero-based, so level 0 is shown as "1"; the price is read again
          // here because it depends on the new level.
          backing.level.text = (l + 1u).ToString();
          backing.price.text = model.getCurrentGemPrice().ToString();
        });

        var refresh = model.upgradeLevel.zip(model.isLocked).map(tpl => {
          var (lvl, locked) = tpl; 
          // Worked example with 5 bar elements at level 7: colorTier is 1 and 3 elements (7 % 5 +
          // 1) light in activeColors[1], falling back to the last color when get finds no such
          // index. The unlit ones take the previous tier's color, or inactiveColor when get finds
          // none for the tier below. A locked weapon lights none.
          var colorTier = (int) lvl / backing.blockBar.elementCount;
          return new WeaponUpgradeBlockBar.RefreshData(
            activeElements: locked ? 0 : ((int) lvl % backing.blockBar.elementCount + 1),
            active: backing.activeColors.get(colorTier).getOrElse(backing.activeColors.Last()),
            inactive: backing.activeColors.get(colorTier - 1).getOrElse(backing.inactiveColor)
          );
        });

        blockBarInit = new WeaponUpgradeBlockBar.Init(
          backing.blockBar, refresh
        );
      }


      public void setState(WeaponButton.Init.State state) {
        // The icon is hidden only in the Locked state; Unlocked and Selected both show it.
        backing.iconGO.SetActive(state != WeaponButton.Init.State.Locked);
        init.setState(state);
      }
      public void activateOutlineAnimation(bool active) => backing.outlineAnimation.SetActive(active);

      public void Dispose() => blockBarInit.Dispose();
    }
  }
}
