/*
 * A map that remembers insertion order. The linked list keeps entries in order, and the dictionary
 * maps each key to its list node, so lookup and removal by key don't search the list. Both
 * structures are updated together in every mutating method, so their contents match. Truncate
 * removes entries from the oldest end, and enumeration yields entries in insertion order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace caffeine {
  public class IndexedLinkedList<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>> {
    private LinkedList<KeyValuePair<TKey, TValue>> list = 
      new LinkedList<KeyValuePair<TKey, TValue>>();
    private Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>> index =
      new Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>>();

    /// <summary>
    /// An existing key is not overwritten; the call returns false and the original position is
    /// kept.
    /// </summary>
    public bool Append(TKey key, TValue value) {
      if (index.ContainsKey(key)) return false;

      var node = list.AddLast(new KeyValuePair<TKey, TValue>(key, value));
      index[key] = node;
      return true;
    }

    public bool Remove(TKey key) {
      LinkedListNode<KeyValuePair<TKey, TValue>> node;
      if (index.TryGetValue(key, out node)) {
        index.Remove(key);
        list.Remove(node);
        return true;
      }
      return false;
    }

    public int Count
    {
      get { return list.Count; }
    }

    public void Clear() {
      list.Clear();
      index.Clear();
    }

    /// <summary>
    /// Removes up to numToTruncate of the oldest entries and returns their keys oldest-first. Zero
    /// or a negative count removes nothing, and a count larger than Count empties the list.
    /// </summary>
    public List<TKey> Truncate(int numToTruncate) {
      List<TKey> keysRemoved = new List<TKey>();
      while (numToTruncate > 0 && Count > 0) {
        KeyValuePair<TKey, TValue> itemToRemove = list.First();
        list.Remove(itemToRemove);
        index.Remove(itemToRemove.Key);
        keysRemoved.Add(itemToRemove.Key);
        numToTruncate--;
      }
      return keysRemoved;
    }

    public bool TryGetValue(TKey key, out TValue value) {
      LinkedListNode<KeyValuePair<TKey, TValue>> node;
      if (index.TryGetValue(key, out node)) {
        value = node.Value.Value;
        return true;
      }
      value = default(TValue);
      return false;
    }

    public bool ContainsKey(TKey key) { return index.ContainsKey(key); }

    public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() {
      return list.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() {
      return list.GetEnumerator();
    }

    /// <summary>
    /// Evaluated lazily over the list, so it reflects the list's state at the time it is
    /// enumerated.
    /// </summary>
    public IEnumerable<TKey> Keys
    {
      get { return list.Select(entry => entry.Key); }
    }
  }
}
