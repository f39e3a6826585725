/*
 * Holds one sound entry, identified only by its name.
 */
using System;

namespace TorreNex.Processor.Modules
{
    public sealed class Sound : IModuleItem
    {
        public string Name;

        public char[] Compile()
        {
            // Sounds are read only for parameter lookups and are never written.
            throw new NotSupportedException();
        }
    }
}
