/*
 * Nests a T2-to-T3 dictionary under each T1 key, so values are reached by two keys in turn.
 */
using System.Collections.Generic;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>> {
  public new Dictionary<T2, T3> this[T1 key] {
    get {
      // Creates an empty inner dictionary on first access, so callers can assign nested entries
      // without checking first.
      if(! ContainsKey(key)) Add(key, new Dictionary<T2, T3>());
      Dictionary<T2, T3> ts;
      TryGetValue(key, out ts);
      return ts;
    }
  }

  public bool ContainsKey(T1 key1, T2 key2){
    Dictionary<T2, T3> d;
    TryGetValue(key1, out d);
    // A missing outer key returns false rather than throwing.
    if(d == null) return false;
    return d.ContainsKey(key2);
  }
}
