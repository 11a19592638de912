/*
 * Composable binary codecs. Each ISerializedRW turns a value into bytes and reads one back from an
 * offset, reporting how many bytes it used so that the next value can be read right after it. Base
 * codecs come from Lambda and fixedSize. map, opt and and build codecs for other types from them,
 * and deserializeAll reads a whole array and requires every byte to be used. Data that is too
 * short, or a flag byte that is neither 0 nor 1, gives None.
 */
using System;
using System.Linq;
using System.Text;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Data {
  public struct DeserializeInfo<A> {
    public readonly A value;
    /// <summary>
    /// The number of bytes consumed from startIndex; callers add it to find where the next value
    /// begins.
    /// </summary>
    public readonly int bytesRead;

    public DeserializeInfo(A value, int bytesRead) {
      this.value = value;
      this.bytesRead = bytesRead;
    }
  }

  public interface ISerializer<in A> {
    byte[] serialize(A a);
  }

  public interface IDeserializer<A> {
    /// <summary>Reads a value from data at startIndex; None when the bytes do not hold one.</summary>
    Option<DeserializeInfo<A>> deserialize(byte[] data, int startIndex);
  }

  public interface ISerializedRW<A> : ISerializer<A>, IDeserializer<A> {}

  /// <summary>Binary readers and writers, in little-endian byte order.</summary>
  public static class SerializedRW {
    public static readonly ISerializedRW<byte> byte_ = new Lambda<byte>(
      b => new[] { b },
      (data, i) => i < data.Length ? new DeserializeInfo<byte>(data[i], 1).some() : F.none<DeserializeInfo<byte>>()
    );

    /// <summary>
    /// Only 0 and 1 are read as booleans; any other byte gives None.
    /// </summary>
    public static readonly ISerializedRW<bool> boolean = map(byte_, b => b == 1 ? true.some() : b == 0 ? false.some() : F.none<bool>(), v => (byte) (v ? 1 : 0));

    /// <summary>
    /// These take 4 bytes for int and uint and 8 for long, using BitConverter's byte order.
    /// </summary>
    public static readonly ISerializedRW<int> integer = fixedSize(4, BitConverter.GetBytes, (d, i) => BitConverter.ToInt32(d, i));
    public static readonly ISerializedRW<uint> uInteger = fixedSize(4, BitConverter.GetBytes, (d, i) => BitConverter.ToUInt32(d, i));
    public static readonly ISerializedRW<long> lng = fixedSize(8, BitConverter.GetBytes, (d, i) => BitConverter.ToInt64(d, i));

    /// <summary>
    /// ToBinary packs the ticks and the Kind into one long, so the Kind survives the round trip.
    /// </summary>
    public static readonly ISerializedRW<DateTime> dateTime = map(lng, l => DateTime.FromBinary(l).some(), d => d.ToBinary());

    /// <summary>Length as an int, then the UTF-8 bytes.</summary>
    public static readonly ISerializedRW<string> str = new Lambda<string>(
      s => {
        var bytes = Encoding.UTF8.GetBytes(s);
        // The length prefix counts UTF-8 bytes, not chars, so "é" is stored as the length 2
        // followed by its 2 bytes, 6 bytes in all.
        return integer.serialize(bytes.Length).Concat(bytes).ToArray();
      },
      (data, i) => integer.deserialize(data, i).flatMap(len =>
        len.value >= 0 && i + len.bytesRead + len.value <= data.Length
          ? new DeserializeInfo<string>(
              Encoding.UTF8.GetString(data, i + len.bytesRead, len.value), len.bytesRead + len.value
            ).some()
          : F.none<DeserializeInfo<string>>()
      )
    );

    /// <summary>
    /// A read happens only when size bytes remain from i; an int at index 6 of an 8-byte array
    /// gives None.
    /// </summary>
    static ISerializedRW<A> fixedSize<A>(int size, Fn<A, byte[]> toBytes, Fn<byte[], int, A> fromBytes) =>
      new Lambda<A>(
        a => toBytes(a),
        (data, i) => i >= 0 && i + size <= data.Length
          ? new DeserializeInfo<A>(fromBytes(data, i), size).some()
          : F.none<DeserializeInfo<A>>()
      );

    /// <summary>
    /// deserializeConversion may reject a value it has read by returning None; bytesRead passes
    /// through unchanged.
    /// </summary>
    public static ISerializedRW<B> map<A, B>(this ISerializedRW<A> rw, Fn<A, Option<B>> deserializeConversion, Fn<B, A> serializeConversion) =>
      new Lambda<B>(
        b => rw.serialize(serializeConversion(b)),
        (data, i) => rw.deserialize(data, i).flatMap(info =>
          deserializeConversion(info.value).map(b => new DeserializeInfo<B>(b, info.bytesRead))
        )
      );

    /// <summary>A flag byte (0 for None, 1 for Some), then the value when there is one.</summary>
    public static ISerializedRW<Option<A>> opt<A>(this ISerializedRW<A> rw) => new Lambda<Option<A>>(
      o => o.isSome ? new byte[] { 1 }.Concat(rw.serialize(o.__unsafeGetValue)).ToArray() : new byte[] { 0 },
      (data, i) => byte_.deserialize(data, i).flatMap(flag =>
        flag.value == 0 ? new DeserializeInfo<Option<A>>(F.none<A>(), 1).some()
        : flag.value == 1 ? rw.deserialize(data, i + 1).map(info => new DeserializeInfo<Option<A>>(info.value.some(), info.bytesRead + 1))
        : F.none<DeserializeInfo<Option<A>>>()
      )
    );

    /// <summary>
    /// Writes A then B back to back; B is read from where A stopped, and the total bytesRead is the
    /// sum of the two.
    /// </summary>
    public static ISerializedRW<C> and<A, B, C>(
      ISerializedRW<A> aRW, ISerializedRW<B> bRW, Fn<A, B, C> mapper, Fn<C, A> getA, Fn<C, B> getB
    ) => new Lambda<C>(
      c => aRW.serialize(getA(c)).Concat(bRW.serialize(getB(c))).ToArray(),
      (data, i) => aRW.deserialize(data, i).flatMap(aInfo =>
        bRW.deserialize(data, i + aInfo.bytesRead).map(bInfo =>
          new DeserializeInfo<C>(mapper(aInfo.value, bInfo.value), aInfo.bytesRead + bInfo.bytesRead)
        )
      )
    );

    /// <summary>
    /// Trailing bytes make the read fail, so data with more bytes than the value uses is not taken
    /// as a match.
    /// </summary>
    public static Option<A> deserializeAll<A>(this IDeserializer<A> rw, byte[] data) =>
      rw.deserialize(data, 0).flatMap(info => info.bytesRead == data.Length ? info.value.some() : F.none<A>());

    sealed class Lambda<A> : ISerializedRW<A> {
      readonly Fn<A, byte[]> _serialize;
      readonly Fn<byte[], int, Option<DeserializeInfo<A>>> _deserialize;

      public Lambda(Fn<A, byte[]> serialize, Fn<byte[], int, Option<DeserializeInfo<A>>> deserialize) {
        _serialize = serialize;
        _deserialize = deserialize;
      }

      public byte[] serialize(A a) => _serialize(a);

      /// <summary>
      /// A startIndex equal to data.Length is allowed so that a read can start at the end; the
      /// checks in each codec then reject what does not fit.
      /// </summary>
      public Option<DeserializeInfo<A>> deserialize(byte[] data, int startIndex) =>
        startIndex >= 0 && startIndex <= data.Length ? _deserialize(data, startIndex) : F.none<DeserializeInfo<A>>();
    }
  }
}
