using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Components.BlockBar {
  /// <summary>A row of blocks of which the first few are lit: a count or progress shown in steps.</summary>
  public abstract class BlockBar<A> : MonoBehaviour where A : Component {
    [SerializeField, NotNull] A[] _elements = new A[0];

    ImmutableArray<Element> _elementsCache;

    public int elementCount => _elements.Length;

    public ImmutableArray<Element> elements {
      get {
        if (_elementsCache.IsDefault) _elementsCache = _elements.Select(e => new Element(e)).ToImmutableArray();
        return _elementsCache;
      }
    }

    public sealed class Element {
      public readonly A element;
      internal readonly IRxRef<bool> _enabled = RxRef.a(false);
      /// <summary>Whether the block is lit.</summary>
      public IRxVal<bool> enabled => _enabled;

      public Element(A element) { this.element = element; }

      public override string ToString() => $"{nameof(Element)}({element}, enabled: {_enabled.value})";
    }

    public class Init : IDisposable {
      protected readonly BlockBar<A> backing;
      protected readonly DisposableTracker tracker = new DisposableTracker();

      public Init(BlockBar<A> backing) { this.backing = backing; }

      /// <summary>Lights the first count blocks and puts out the rest.</summary>
      public void setEnabledCount(int count) {
        var elements = backing.elements;
        for (var idx = 0; idx < elements.Length; idx++) elements[idx]._enabled.value = idx < count;
      }

      public void Dispose() => tracker.Dispose();
    }
  }

  public static class BlockBarExts {
    /// <summary>
    /// Calls refreshElement with each block's element and whether it is lit, now and whenever the
    /// block is lit or put out or refresh changes, for as long as the element lives.
    /// </summary>
    public static void subscribeToRefresh<R, A>(
      this IRxVal<R> refresh, IEnumerable<BlockBar<A>.Element> elements, Act<A, bool> refreshElement
    ) where A : Component {
      foreach (var e in elements) {
        refresh.zip(e.enabled).subscribe(e.element.gameObject, t => refreshElement(e.element, t._2));
      }
    }
  }
}
