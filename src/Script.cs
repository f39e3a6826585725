/*
 * Holds a named script with its operations and compiles it to the operation count followed by the
 * compiled operations, all separated by spaces.
 */
using System.Linq;
using TorreNex.Processor.Modules.Collections;

namespace TorreNex.Processor.Modules
{
    public sealed class Script : IModuleItem
    {
        public string Name;
        public OpCollection Operations;
        public long Records;

        public char[] Compile()
        {
            // Output starts with a space, then the count, a space and the joined operations, plus
            // a trailing space when any operations exist; Name and Records are not written.
            var ss = new[]
                     {
                         " ",
                         Operations.Count.ToString(),
                         " ",
                         string.Join(" ", Operations.Compile()),
                         Operations.Count > 0 ? " " : ""
                     };
            return ss.SelectMany(c => c).ToArray();
        }
    }
}
