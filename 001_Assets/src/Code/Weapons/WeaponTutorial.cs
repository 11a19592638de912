/*
 * Runs a tutorial overlay over two upgrade buttons. Init shows the overlay and moves both buttons
 * under it. It places the first highlight hole midway between the buttons and the second at the
 * gem position. The first click on either button puts the buttons back under their original
 * parents and hides the overlay. Dispose cancels that pending subscription and restores the
 * parents too.
 */
using System;
using Assets.Code.UI;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using static com.beltelor.LORVARELLib.Reactive.ObservableOps;

namespace Assets.Code.Weapons {
  public class WeaponTutorial : MonoBehaviour {
    [SerializeField, NotNull] private HolesMaterialMapper holesMapper;
    
    public class Init : IDisposable {
      private readonly UIClickForwarder upgrade1Btn;
      private readonly UIClickForwarder upgrade2Btn;
      private readonly Transform btn1Parent;
      private readonly Transform btn2Parent;

      public void Dispose() {
        tracker.Dispose();
        reset();
      }

      private void reset() {
        upgrade1Btn.transform.SetParent(btn1Parent);
        upgrade2Btn.transform.SetParent(btn2Parent);
      }

      private readonly IDisposableTracker tracker = new DisposableTracker();

      public Init(
        WeaponTutorial backing,
        UIClickForwarder upgrade1Btn, UIClickForwarder upgrade2Btn, Vector3 gemsPos
      ) {
        backing.gameObject.SetActive(true);
        this.upgrade1Btn = upgrade1Btn;
        this.upgrade2Btn = upgrade2Btn;
        // The original parents are captured before reparenting; reset relies on them to return the
        // buttons.
        btn1Parent = upgrade1Btn.transform.parent;
        btn2Parent = upgrade2Btn.transform.parent;
        upgrade1Btn.transform.SetParent(backing.transform);
        upgrade2Btn.transform.SetParent(backing.transform);
      
        // Midpoint of the two buttons' world positions, so a single hole covers both.
        backing.holesMapper.firstHolePos.position = (upgrade1Btn.transform.position + upgrade2Btn.transform.position) / 2f;
        backing.holesMapper.secondHolePos.position = gemsPos;

        // join merges the two click streams, and only the first event is handled. The subscription
        // is registered with tracker so Dispose can cancel it if no click came.
        upgrade1Btn.onClick.join(upgrade2Btn.onClick).subscribeForOneEvent(tracker, _ => {
          reset();
          backing.gameObject.SetActive(false);
        });
      }
    }
  }
}
