namespace com.beltelor.LORVARELLib.Functional {
  /// <summary>Builds an Either from its left value: <c>left(a).r&lt;B&gt;()</c>.</summary>
  public struct LeftEitherBuilder<A> {
    readonly A a;
    public LeftEitherBuilder(A a) { this.a = a; }
    public Either<A, B> r<B>() => Either<A, B>.Left(a);
  }

  /// <summary>Builds an Either from its right value: <c>right(b).l&lt;A&gt;()</c>.</summary>
  public struct RightEitherBuilder<B> {
    readonly B b;
    public RightEitherBuilder(B b) { this.b = b; }
    public Either<A, B> l<A>() => Either<A, B>.Right(b);
  }

  public static class EitherBuilderExts {
    public static LeftEitherBuilder<A> left<A>(this A a) => new LeftEitherBuilder<A>(a);
    public static RightEitherBuilder<B> right<B>(this B b) => new RightEitherBuilder<B>(b);
  }
}
