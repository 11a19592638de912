namespace unity_setting_handles {
  /// <summary>
  /// The layers of the project's settings that the code names: Unity's built-in UI layer, and the
  /// project's own layers, which start at 8.
  /// </summary>
  public static class Layers {
    public struct Layer {
      public readonly int index;

      public Layer(int index) { this.index = index; }

      /// <summary>This layer's bit in a layer mask.</summary>
      public int mask => 1 << index;

      public static explicit operator int(Layer layer) => layer.index;
    }

    public static readonly Layer
      UI = new Layer(5),
      Body = new Layer(8),
      Wheel = new Layer(9),
      Terrain = new Layer(10),
      Enemy = new Layer(11),
      Enemy_Wheel = new Layer(12);
  }
}
