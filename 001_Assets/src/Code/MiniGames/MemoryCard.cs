/*
 * Memory-game card that exposes its two-state toggle and the transform a car is spawned under, and
 * fires inspector-set events on a match or mismatch.
 */
using Assets.modules.code_events.Events;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Code.MiniGames {
  public sealed class MemoryCard : MonoBehaviour {
    [SerializeField, NotNull] 
    private TwoStateToggleable _toggleable;

    /// <summary>
    /// FormerlySerializedAs keeps references saved under the old field name working after the
    /// rename.
    /// </summary>
    [SerializeField, NotNull, FormerlySerializedAs("_carTransform")] 
    private Transform _spawnCarInto;

    [SerializeField, NotNull, AdvancedInspector.CreateDerived, 
    AdvancedInspector.Help(AdvancedInspector.HelpType.Info, "Emitted when this card is matched with other card of same type.")]
    CodeEvent[] _onMatch = CodeEvent.empty;
    
    [SerializeField, NotNull, AdvancedInspector.CreateDerived,
    AdvancedInspector.Help(AdvancedInspector.HelpType.Info, "Emitted when this card is mismatched with a card of other type.")]
    CodeEvent[] _onMismatch = CodeEvent.empty;

    public TwoStateToggleable toggleable => _toggleable;
    
    public Transform spawnCarInto => _spawnCarInto;
    
    /// <summary>
    /// Callers decide when a match or mismatch happened; these methods only invoke the configured
    /// events.
    /// </summary>
    public void onMatch() => _onMatch.invoke();

    public void onMismatch() => _onMismatch.invoke();
  }
}
