/*
 * Ultimate attack that runs the base ultimate, then tells the caller to ignore the time scale for
 * a configured duration. The delay runs on real time, so slowing or pausing time does not stretch
 * the ignore window.
 */
using System;
using AdvancedInspector;
using Assets.Code.Cars;
using Assets.Code.Screens.PlayScreen;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;
using static com.beltelor.LORVARELLib.Extensions.AnyExts;

namespace Assets.Code.BenTen {
  public class BenTenUltimateXLR : BenTenAbilityUltimate {
    [SerializeField, Help(HelpType.Info, "Defines the duration of how long the timescale will be ignored.")]
    Duration _ultimateDuration;

    public void attack(
      BaseCar car, EnableMovementControls enableMovementControlsFn, Option<IDash> dashOpt,
      Action<bool> ignoreTimeScale
    ) {
      base.attack(car, enableMovementControlsFn, dashOpt);
      ignoreTimeScale(true);
      // Restores normal time scale handling once `_ultimateDuration` of real time has passed.
      ASync.WithDelay(_ultimateDuration, () => ignoreTimeScale(false), this, TimeScale.Realtime);
    }

    /// <summary>
    /// Lets callers find this ultimate type without a cast.
    /// </summary>
    public override Option<BenTenUltimateXLR> asXlrUltimate() => some(this);
  }
}
