using System;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Extensions;

namespace com.beltelor.LORVARELLib.Collection {
  public static class Enumerable2 {
    /// <summary>count values, made by calling create with 0, 1, ... count - 1.</summary>
    public static IEnumerable<A> fromImperative<A>(uint count, Fn<uint, A> create) => count.fromImperative(create);
  }
}
