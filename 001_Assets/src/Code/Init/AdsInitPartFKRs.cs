/*
 * Kids-game variant that also shows banners on three mini-game screens and, after the base init,
 * optionally unlocks one world per day until midnight.
 */
using System;
using System.Collections.Immutable;
using Assets.Code.Configuration;
using Assets.Code.Models;
using Assets.Code.Screens.enums;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Init;
using com.beltelor.LORVARELLib.Android.Bindings.android.video;
using com.beltelor.LORVARELLib.Extensions;
using UnityEngine;

namespace Assets.Code.Init {
  public class AdsInitPartFKRs : AdsInitPart {
    readonly ImmutableArray<WorldModel> wModels;
    readonly FKRsGameConfig gameConfig;

    public AdsInitPartFKRs(
      AdsInitPartArgs args, FKRsGameConfig gameConfig,
      ImmutableArray<WorldModel> wModels
    ) : base(args, new []{
      ScreensEnum.MiniGameBalloonPopping,
      ScreensEnum.MiniGameMatchShapes,
      ScreensEnum.MiniGameMemory
    }) {
      this.gameConfig = gameConfig;
      this.wModels = wModels;
    }

    override public void init() {
      base.init();
      if (gameConfig.generalKids.dayUnlocks) doDayUnlocks(wModels);
    }

    static void doDayUnlocks(ImmutableArray<WorldModel> wModels) {
      var now = DateTime.Now;
      // Rotates through worlds by day of year, e.g. day 45 with 4 worlds picks index 1; an empty
      // array throws.
      var i = now.DayOfYear % wModels.Length;
      var wModel = wModels[i];

      // Seconds left until local midnight, e.g. at 23:59:30 this gives 30.
      var remainingS = 60 - now.Second;
      remainingS += (59 - now.Minute) * 60;
      remainingS += (23 - now.Hour) * 60 * 60;

      wModel.unlockTimed(remainingS);
    }
  }
}
