/*
 * Nested dictionary keyed by pairs: outer keys map to inner dictionaries, which the indexer
 * creates empty on first read; ContainsKey(a, b) checks both levels without adding entries.
 */
using System.Collections.Generic;

public class MultiKeyDictionary<T1, T2, T3>
    : Dictionary<T1, Dictionary<T2, T3>>
{

    public new Dictionary<T2, T3> this[T1 key]
    {
        get
        {
            if (!ContainsKey(key))
                Add(key, new Dictionary<T2, T3>());

            Dictionary<T2, T3> value;
            TryGetValue(key, out value);
            return value;
        }
    }

    public bool ContainsKey(T1 key1, T2 key2)
    {
        Dictionary<T2, T3> t2;
        TryGetValue(key1, out t2);
        if (t2 == null)
            return false;
        else
            return t2.ContainsKey(key2);
    }
}
