using System.Collections.Generic;
using Assets.Code;
using com.beltelor.LORVARELLib.Components.Interfaces;
using JetBrains.Annotations;
using UnityEngine;

namespace Code.SmartSwappers.Wrappers {
  /// <summary>
  /// A level's part that takes its asset from the world's settings: of the assets listed there under
  /// its type name, one picked at random. With none listed it is left as it is.
  /// </summary>
  public abstract class SwapBaseSimple<ArrayStruct, Element> : MonoBehaviour, IMB_Awake {
    [SerializeField, NotNull] WorldBindingLevelPart levelPart;

    protected abstract IDictionary<string, ArrayStruct> extract(WorldBindingLevelPart lp);
    protected abstract Element[] extract(ArrayStruct arrayStruct);
    protected abstract void awake(Element element);
    protected abstract string typeName { get; }

    public void Awake() {
      if (!extract(levelPart).TryGetValue(typeName, out var arrayStruct)) return;
      var elements = extract(arrayStruct);
      awake(elements[Random.Range(0, elements.Length)]);
    }
  }
}
