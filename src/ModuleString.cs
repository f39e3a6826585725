/*
 * Holds one named text string and compiles it to an id and value pair.
 */
using System;

namespace TorreNex.Processor.Modules
{
    public sealed class ModuleString : IModuleItem
    {
        public string Name;
        public string Value;

        public char[] Compile()
        {
            // Spaces become underscores so the value stays one field: Name hello with Value Hi
            // there gives str_hello Hi_there.
            return FormattableString.Invariant($"str_{Name} {Value.Replace(' ', '_')}").ToCharArray();
        }
    }
}
