namespace Assets.Code.Screens.PlayUI.Modules {
  /// <summary>The play UI's rocket boost button, which fills up again after each boost.</summary>
  public class RocketBoostModule : CooldownModule {}
}
