/*
 * Serializable pair of memory cards, set up in the inspector or built in code.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.MiniGames {
  [Serializable]
  public sealed class MemoryCardPair {
    [SerializeField, NotNull]
    private MemoryCard _firstPart;

    [SerializeField, NotNull]
    private MemoryCard _secondPart;

    /// <summary>
    /// Leaves both cards null until serialized data fills them.
    /// </summary>
    public MemoryCardPair() { }
    public MemoryCardPair(MemoryCard firstPart, MemoryCard secondPart) {
      _firstPart = firstPart;
      _secondPart = secondPart;
    }

    public MemoryCard firstPart => _firstPart;
    
    public MemoryCard secondPart => _secondPart;
  }
}
