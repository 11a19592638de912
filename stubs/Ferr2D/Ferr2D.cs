// Stand-in for the Ferr2D Unity package (2D terrain made along a path). The game keeps references to
// terrains and terrain materials and asks nothing of them; here they hold their settings only.
using UnityEngine;

/// <summary>The art (edge and fill textures) a terrain is made with.</summary>
public class Ferr2DT_TerrainMaterial : ScriptableObject {
  public Material fillMaterial;
  public Material edgeMaterial;
}

/// <summary>A terrain made along its path, with its material.</summary>
public class Ferr2DT_PathTerrain : MonoBehaviour {
  public Ferr2DT_TerrainMaterial TerrainMaterial { get; set; }
  public bool createCollider = true;
  public bool fill = true;
}
