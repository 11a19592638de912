// Stand-in for the Anima2D Unity package (2D skeletal animation with sprite meshes). The game only
// names its namespace; here is its sprite mesh renderer, which keeps its settings and draws nothing.
using UnityEngine;

namespace Anima2D {
  public class SpriteMeshInstance : MonoBehaviour {
    public Color color { get; set; } = Color.white;
    public Material sharedMaterial { get; set; }
    public int sortingOrder { get; set; }
    public int sortingLayerID { get; set; }
  }
}
