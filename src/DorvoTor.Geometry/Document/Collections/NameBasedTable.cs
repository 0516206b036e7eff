/*
 * A string-keyed dictionary of named objects that forwards each IDictionary member to one private
 * Dictionary. Add(T) keys an object by its own Name and keeps the existing entry when the name is
 * taken. The key-value overloads and the indexer accept any key, even one that differs from the
 * value's name.
 */
using System.Collections;
using DorvoTor.Common.Interfaces;

namespace DorvoTor.Geometry.Document.Collections;

public class NameBasedTable<T> : IDictionary<string, T>
    where T : IObjectName, IDeepCopyable<T>
{
    public T this[string key]
    {
        get => _table[key];
        set => _table[key] = value;
    }

    /// <summary>
    /// Replace assigns the given dictionary itself rather than a copy, so later changes made
    /// through either reference show in both.
    /// </summary>
    private Dictionary<string, T> _table = [];

    public ICollection<string> Keys => _table.Keys;

    public ICollection<T> Values => _table.Values;

    public int Count => _table.Count;

    public bool IsReadOnly => false;

    /// <summary>
    /// Replaces the internal dictionary with the given one.
    /// </summary>
    public void Replace(Dictionary<string, T> another)
      => _table = another;

    /// <summary>
    /// Unlike Add(T), which returns false on a duplicate, this overload throws an
    /// ArgumentException.
    /// </summary>
    public void Add(string key, T value)
        => _table.Add(key, value);

    /// <summary>
    /// Adds the object to the table. Returns false if the object name already exists.
    /// </summary>
    public bool Add(T obj)
        => _table.TryAdd(obj.Name, obj);

    public bool ContainsKey(string key)
        => _table.ContainsKey(key);

    public bool Remove(string key)
        => _table.Remove(key);

    public bool TryGetValue(string key, out T value)
        => _table.TryGetValue(key, out value);

    public void Clear()
        => _table.Clear();

    public IEnumerator<KeyValuePair<string, T>> GetEnumerator()
        => _table.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator()
        => GetEnumerator();

    public void Add(KeyValuePair<string, T> item)
        => _table.Add(item.Key, item.Value);

    /// <summary>
    /// Matches only when the key is present and its value equals item.Value under the default
    /// comparer.
    /// </summary>
    public bool Contains(KeyValuePair<string, T> item)
        => _table.Contains(item);

    public void CopyTo(KeyValuePair<string, T>[] array, int arrayIndex)
        => ((ICollection<KeyValuePair<string, T>>)_table).CopyTo(array, arrayIndex);

    public bool Remove(KeyValuePair<string, T> item)
        => ((ICollection<KeyValuePair<string, T>>)_table).Remove(item);
}
