/*
 * Gives Unity a concrete, serializable type for an optional Ferr2D terrain material field, with a
 * parameterless constructor and one taking an option.
 */
using System;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.unity_serialization;

namespace Assets.Code {
  [Serializable]
  public class UnityOptionFerr2DTerrainMaterial : UnityOption<Ferr2DT_TerrainMaterial> {
    public UnityOptionFerr2DTerrainMaterial() {}
    public UnityOptionFerr2DTerrainMaterial(Option<Ferr2DT_TerrainMaterial> value) : base(value) {}
  }
}
