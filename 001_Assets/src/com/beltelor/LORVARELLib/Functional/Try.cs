/*
 * Holds either a value or the exception that replaced it, telling them apart only by whether the
 * exception is null. So default(Try<A>), or one built with a null exception, counts as success
 * holding default(A). getOrThrow throws the stored exception.
 */
using System;

namespace com.beltelor.LORVARELLib.Functional {
  public struct Try<A> {
    readonly A _value;
    readonly Exception _exception;

    public Try(A value) {
      _value = value;
      _exception = null;
    }

    public Try(Exception ex) {
      _value = default;
      _exception = ex;
    }

    public bool isSuccess => _exception == null;
    public Option<A> value => isSuccess ? _value.some() : F.none<A>();
    public Option<Exception> exception => F.opt(_exception);
    public A getOrThrow => isSuccess ? _value : throw _exception;

    public B fold<B>(Fn<A, B> onValue, Fn<Exception, B> onException) =>
      isSuccess ? onValue(_value) : onException(_exception);

    public override string ToString() => isSuccess ? $"Success({_value})" : $"Error({_exception})";
  }
}
