// Instantiate: copies an object as Unity does.
using System;

namespace UnityEngine {
  static class Cloner {
    internal static T instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
      throw new NotImplementedException();
  }
}
