using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Tween.fun_tween.path {
  /// <summary>A path set in the scene. Without nodes it is the single point where this object stands.</summary>
  public class Vector3PathBehaviour : MonoBehaviour {
    [SerializeField] List<Vector3> _nodes = new List<Vector3>();
    /// <summary>The nodes are in this object's space, so the path moves with it.</summary>
    [SerializeField] bool _relative = true;

    /// <summary>The path in world space, as this object stands now.</summary>
    public Vector3Path path =>
      _nodes.Count == 0
        ? new Vector3Path(new[] { transform.position })
        : new Vector3Path(_relative ? _nodes.Select(transform.TransformPoint) : _nodes);
  }
}
