namespace Assets.Code.Models {
  /// <summary>The saved state of the FKR game kind that is not currency: daily rewards and free boxes.</summary>
  public class FKRsStateModel {
    public readonly DailyRewardsModel dailyRewardsModel;
    public readonly GameFreeBoxesModel gameFreeBoxes;

    public FKRsStateModel() {
      dailyRewardsModel = new DailyRewardsModel();
      gameFreeBoxes = new GameFreeBoxesModel();
    }
  }
}
