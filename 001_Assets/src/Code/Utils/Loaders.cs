using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Utils {
  /// <summary>Gives an item once it is loaded.</summary>
  public interface ILoader<A> {
    Future<A> load();
  }

  /// <summary>A loader of an asset.</summary>
  public interface IAssetLoader<A> : ILoader<A> {}

  /// <summary>
  /// Loads one item at a time: the item of the current loader, once it is loaded (Right); nothing
  /// (Left) while there is no loader or its item is loading. A new loader drops the item before.
  /// </summary>
  public sealed class SingleItemLoader<A> {
    public readonly IRxRef<Option<ILoader<A>>> currentLoader = RxRef.a(F.none<ILoader<A>>());
    public readonly IRxVal<Either<Unit, A>> itemState;

    public SingleItemLoader() {
      itemState = currentLoader.flatMap(opt => opt.fold(
        () => RxVal.cached(F.none<A>()),
        loader => loader.load().toRxVal()
      )).map(item => item.fold(() => Either<Unit, A>.Left(F.unit), Either<Unit, A>.Right));
    }
  }
}
