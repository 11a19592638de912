using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.puzzle {
  /// <summary>A puzzle: the picture that its pieces make.</summary>
  [CreateAssetMenu(menuName = "Puzzle/Puzzle Box")]
  public class PuzzleBox : ScriptableObject {
    [SerializeField, NotNull] Texture2D _texture;

    public Texture texture => _texture;
  }
}
