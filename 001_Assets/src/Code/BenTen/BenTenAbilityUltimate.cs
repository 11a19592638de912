/*
 * Ultimate ability that runs the base attack and then tries its sound; asXlrUltimate yields none
 * here, so only overriding subclasses expose an XLR ultimate.
 */
using Assets.Code.Cars;
using Assets.Code.Cars.Projectiles;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.BenTen {
	public class BenTenAbilityUltimate : BasicAttack {

		public virtual Option<BenTenUltimateXLR> asXlrUltimate() => F.none_;

		public override void attack(BaseCar car, Screens.PlayScreen.EnableMovementControls enableMovementControlsFn, Option<IDash> dashOpt) {

			base.attack(car, enableMovementControlsFn, dashOpt);
			tryPlaySound();
		}
	}
}
