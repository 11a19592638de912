namespace com.beltelor.ObroVia.AdNetworks {
  public enum AdNetwork : byte {
    GreedyGame, Beltarix, BeltarixWithMopubMediation, tapjoy_offerwall
  }
}
