using System.Collections.Generic;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.modules.legacy_block_bar {
  /// <summary>
  /// A bar of <see cref="maxActions"/> blocks, cloned from a block template; the first
  /// <see cref="activeActions"/> of them are filled. A click on a block gives its number, from 1.
  /// </summary>
  public class BlockBarLegacy : MonoBehaviour {
    [SerializeField, NotNull] UIClickForwarder _block;
    [SerializeField] Color _filled = Color.white, _empty = Color.gray;

    readonly List<UIClickForwarder> blocks = new List<UIClickForwarder>();
    readonly Subject<int> _click = new Subject<int>();
    int _activeActions;

    public IObservable<int> click => _click;

    public uint maxActions {
      set {
        _block.gameObject.SetActive(false);
        while (blocks.Count < value) {
          var block = _block.clone(parent: _block.transform.parent, setActive: true);
          var number = blocks.Count + 1;
          block.onClick.subscribe(block.gameObject, _ => _click.push(number));
          blocks.Add(block);
        }
        activeActions = _activeActions;
      }
    }

    public int activeActions {
      set {
        _activeActions = value;
        for (var i = 0; i < blocks.Count; i++) {
          var graphic = blocks[i].GetComponent<Graphic>();
          if (graphic) graphic.color = i < value ? _filled : _empty;
        }
      }
    }
  }
}
