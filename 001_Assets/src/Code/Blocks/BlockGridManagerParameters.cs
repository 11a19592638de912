/*
 * Holds inspector-set settings for the block grid and turns them into BlockGridManager arguments.
 * The crafting table is exposed separately and is not part of those arguments.
 */
using System;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Utilities;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Code.Blocks {
  [Serializable]
  public class BlockGridManagerParameters {
    [SerializeField, NotNull] BlocksCraftingTable _craftingTable;

    /// <summary>
    /// A tracker left null falls back to the shared static instances tracker on Block, BlackHole or
    /// BlockStream, so callers need supply only the spawners.
    /// </summary>
    public BlockGridManager.BlockGridManagerArgs args(
      CreatureSpawner[] creatureSpawners,
      ActiveInstanceTracker<Block> blockInstances = null,
      ActiveInstanceTracker<BlackHole> blackholeInstances = null,
      ActiveInstanceTracker<BlockStream> blockStreamInstances = null
    ) => new BlockGridManager.BlockGridManagerArgs(
      _liquidMoveTickSeconds, _sandMoveTickSeconds,
      creatureSpawners, blockInstances ?? Block.instances,
      blackholeInstances ?? BlackHole.instances, blockStreamInstances ?? BlockStream.instances
    );

    public BlocksCraftingTable craftingTable => _craftingTable;

    /// <summary>
    /// Both tick intervals are in seconds and go into the arguments liquid first, then sand.
    /// </summary>
    [SerializeField] float _liquidMoveTickSeconds = 0.1f;
    [SerializeField] float _sandMoveTickSeconds = 0.2f;
  }
}
