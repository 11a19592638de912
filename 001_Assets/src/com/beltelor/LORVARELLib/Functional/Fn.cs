/*
 * Delegates placed in the System namespace so any file with using System can use them: Fn returns
 * a value, Act returns nothing.
 */
namespace System {
  public delegate A Fn<out A>();
  public delegate B Fn<in A, out B>(A a);
  public delegate C Fn<in A, in B, out C>(A a, B b);
  public delegate D Fn<in A, in B, in C, out D>(A a, B b, C c);
  public delegate E Fn<in A, in B, in C, in D, out E>(A a, B b, C c, D d);
  public delegate void Act();
  public delegate void Act<in A>(A a);
  public delegate void Act<in A, in B>(A a, B b);
  public delegate void Act<in A, in B, in C>(A a, B b, C c);
}
