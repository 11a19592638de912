namespace com.beltelor.LORVARELLib.Functional {
  /// <summary>A mutable box, so that a value can be shared and changed by whoever holds it.</summary>
  public sealed class Ref<A> {
    public A value;

    public Ref(A value) { this.value = value; }

    public override string ToString() => $"Ref({value})";
  }

  public static class Ref {
    public static Ref<A> a<A>(A value) => new Ref<A>(value);
  }
}
