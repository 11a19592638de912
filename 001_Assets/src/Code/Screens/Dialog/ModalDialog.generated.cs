namespace Assets.Code.Screens.Dialog {
  public partial class ModalDialog {
    /// <summary>What a dialog does when one of its buttons or back closes it.</summary>
    public abstract class ButtonAction {}
  }
}
