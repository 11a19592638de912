// Stand-in for Smooth.Foundations' Smooth.Dispose (a Unity package): a value that its holder
// disposes when done with it. Only the interface that the game's code names.
namespace Smooth.Dispose {
  public interface IDisposable<T> : System.IDisposable {
    T value { get; }
  }
}
