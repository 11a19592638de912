using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Cars {
  public partial class CarBinding {
    [SerializeField, NotNull] CarSprites _sprites;

    /// <summary>The car's look, the prefab that screens show it with.</summary>
    public CarSprites sprites => _sprites;
  }
}
