using Assets.Code.Init;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Models {
  public partial class CarsSkinModel {
    /// <summary>The cars share the customization's part models, in a mode that has it.</summary>
    public static Factory createFactory(
      Option<ModelsInitPart.CustomizationInitData> customization, IRxVal<bool> unlockedAllCars
    ) => new Factory(customization.map(_ => _.sharedModels), unlockedAllCars);
  }
}
