namespace Assets.Code.Screens.CarCustomization {
  /// <summary>A part's entry in the list: whether the car has the part and whether it is the selected one.</summary>
  public struct ButtonStateData {
    public readonly bool isUnlocked, isSelected;
  }
}
