/*
 * When fired, starts the death sequence on the hero play UI of the current play screen, and logs
 * an error if that UI is of another type.
 */
using Assets.Code.Screens;
using Assets.Code.Screens.PlayUI;
using Assets.modules.code_events.Events;
using com.beltelor.LORVARELLib.Logger;

namespace Assets.Code.SolvoNor {
  public class SolvoNorEventDeath : CodeEvent {
    public override void onEvent() {
      foreach (var levelInit in PlayScreen.instance) {
        var init = levelInit.playUIInit as SolvoNorPlayUI.InitHero;
        if (init != null) {
          init.initiateDeath();
        }
        else {
          Log.d.error($"Wrong play UI type, should be {"InitHero"}");
        }
      }
    }
  }
}
