/*
 * Extension helpers that test and flip ButtonState values, with a reactive overload that maps a
 * stream of states to enabled flags.
 */
using com.beltelor.LORVARELLib.Reactive;
using static Assets.Code.Screens.PlayUI.PlayUI;

namespace Assets.Code.Screens.PlayUI
{
    public static class ButtonStateExts 
    {
        public static bool isEnabled(this ButtonState state) => state == ButtonState.Enabled;

        public static IRxVal<bool> isEnabled(this IRxVal<ButtonState> state) =>
            state.map(s => s.isEnabled());

        /// <summary>
        /// True for every state except Disabled.
        /// </summary>
        public static bool enabledOrVisuals(this ButtonState state) => state != ButtonState.Disabled;

        /// <summary>
        /// Any state other than Enabled, not only Disabled, maps to Enabled.
        /// </summary>
        public static ButtonState inverted(this ButtonState state)
        {
            return state == ButtonState.Enabled
                ? ButtonState.Disabled
                : ButtonState.Enabled;
        }
    }
}
