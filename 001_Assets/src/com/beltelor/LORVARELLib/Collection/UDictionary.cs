/*
 * Keeps key-value pairs in two parallel serialized lists, so Unity can save and load them, and
 * builds a key-to-position map lazily on first use. Every lookup, count and enumeration goes
 * through that map. Adding appends to both lists and records the new position; removing or
 * clearing drops the map so it is rebuilt from the lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Collection {
  /// <summary>
  /// A dictionary that Unity's serializer can store, as a list of keys and a list of values. Unity
  /// does not serialize generic types, so each use is a closed non-generic subclass.
  /// </summary>
  [Serializable]
  public class UDictionary<K, V> : IDictionary<K, V> {
    [SerializeField] List<K> _keys = new List<K>();
    [SerializeField] List<V> _values = new List<V>();
    /// <summary>
    /// Not serialized, so it is null after Unity loads the lists and is rebuilt on the next access.
    /// </summary>
    [NonSerialized] Dictionary<K, int> _indexes;

    Dictionary<K, int> indexes { get {
      if (_indexes == null) {
        _indexes = new Dictionary<K, int>();
        // Only positions present in both lists are paired. If a key appears twice, the later
        // position wins, so Count is the number of distinct keys.
        for (var i = 0; i < _keys.Count && i < _values.Count; i++) _indexes[_keys[i]] = i;
      }
      return _indexes;
    } }

    public int Count => indexes.Count;
    public bool IsReadOnly => false;

    public V this[K key] {
      get => indexes.TryGetValue(key, out var i) ? _values[i] : throw new KeyNotFoundException($"{key}");
      set {
        if (indexes.TryGetValue(key, out var i)) _values[i] = value;
        else Add(key, value);
      }
    }

    public ICollection<K> Keys => indexes.Keys;
    /// <summary>
    /// Values are read through the same map as Keys, so the two come in the same order.
    /// </summary>
    public ICollection<V> Values => indexes.Values.Select(i => _values[i]).ToList();

    public void Add(K key, V value) {
      if (indexes.ContainsKey(key)) throw new ArgumentException($"Key {key} is already in the dictionary");
      _keys.Add(key);
      _values.Add(value);
      indexes[key] = _keys.Count - 1;
    }

    public void Add(KeyValuePair<K, V> item) => Add(item.Key, item.Value);

    public bool Remove(K key) {
      if (!indexes.TryGetValue(key, out var i)) return false;
      // RemoveAt shifts every later entry down by one, which makes the stored positions stale.
      // That is why the map is dropped below rather than updated.
      _keys.RemoveAt(i);
      _values.RemoveAt(i);
      _indexes = null;
      return true;
    }

    public bool Remove(KeyValuePair<K, V> item) => Contains(item) && Remove(item.Key);

    public void Clear() {
      _keys.Clear();
      _values.Clear();
      _indexes = null;
    }

    public bool ContainsKey(K key) => indexes.ContainsKey(key);

    public bool Contains(KeyValuePair<K, V> item) =>
      TryGetValue(item.Key, out var v) && EqualityComparer<V>.Default.Equals(v, item.Value);

    public bool TryGetValue(K key, out V value) {
      if (indexes.TryGetValue(key, out var i)) {
        value = _values[i];
        return true;
      }
      value = default;
      return false;
    }

    public void CopyTo(KeyValuePair<K, V>[] array, int arrayIndex) {
      foreach (var kv in this) array[arrayIndex++] = kv;
    }

    public IEnumerator<KeyValuePair<K, V>> GetEnumerator() {
      foreach (var kv in indexes) yield return new KeyValuePair<K, V>(kv.Key, _values[kv.Value]);
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
