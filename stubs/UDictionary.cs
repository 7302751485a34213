// Stand-in for the Advanced Inspector plug-in's UDictionary: a dictionary Unity's inspector can
// show. Here a plain serializable subclass of Dictionary.
using System.Collections.Generic;

namespace AdvancedInspector
{
    [System.Serializable]
    public class UDictionary<TKey, TValue> : Dictionary<TKey, TValue> { }
}
