/*
 * Base for module collections looked up by a string key. Keys maps each item to its key and must
 * be filled before the base Add, because GetKeyForItem reads it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace TorreNex.Processor.Modules.Collections
{
    public abstract class KeyedModuleCollection<TItem> : KeyedCollection<string, TItem>, IModuleCollection<TItem>
    {
        protected byte[] RawData;

        private readonly Dictionary<string, int> _duplicates = new Dictionary<string, int>();
        public readonly Dictionary<TItem, string> Keys = new Dictionary<TItem, string>();

        public abstract void Compile(string outputPath);

        protected override string GetKeyForItem(TItem item)
        {
            return Keys[item];
        }

        public void Add(string key, TItem item)
        {
            if (!Contains(key))
            {
                Keys[item] = key;
            }
            else
            {
                if (!_duplicates.ContainsKey(key))
                {
                    _duplicates[key] = 0;
                }
                // A repeated key gets a counter suffix: a second "sword" becomes "sword!Dup#0", a
                // third "sword!Dup#1".
                Keys[item] = key + "!Dup#" + _duplicates[key]++;
            }
            Add(item);
        }
    }
}
