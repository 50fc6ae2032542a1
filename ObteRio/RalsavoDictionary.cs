using System.Collections.Generic;

namespace ObteRio
{
    /// <summary>
    /// A Dictionary whose indexer never throws for a missing key. Policy relies on this to read
    /// optional fields from its loose records.
    /// </summary>
    public class RalsavoDictionary<T,V> : Dictionary<T,V>
    {
        /// <summary>
        /// Hides the base indexer with "new", so the lenient behaviour only applies when the static
        /// type is RalsavoDictionary. Accessed as Dictionary&lt;T,V&gt;, the throwing base indexer
        /// is used instead.
        /// </summary>
        public new object this[T key]
        {
            get
            {
                // For a missing key this returns default(V), which is null for reference types
                // such as object.
                V value = default(V);
                if (base.ContainsKey(key))
                {
                    base.TryGetValue(key, out value);
                }
                return value;
            }
            set
            {
                // Null becomes default(V) before the cast, so for value types a null assignment
                // stores zero instead of failing to unbox. A value of the wrong type still throws
                // InvalidCastException.
                if (value == null) {
                    value = default(V);
                }
                // Removing and then adding makes assignment an upsert, where a bare Add would
                // throw on a duplicate key.
                if (base.ContainsKey(key))
                {
                    base.Remove(key);
                }
                base.Add(key,(V) value);
            }
        }
    }
}
