/*
 * Holds a trigger with one check interval and a list of operations, compiled as one text record.
 */
using System.Globalization;
using System.Linq;
using TorreNex.Processor.Modules.Collections;

namespace TorreNex.Processor.Modules
{
    public sealed class SimpleTrigger : IModuleItem
    {
        public double Check;
        public OpCollection Operations;

        public char[] Compile()
        {
            // With Check 0 and no operations this yields 0.000000, two spaces, 0 and one space.
            // The trailing space after the list appears only when operations exist.
            var ss = new[]
                     {
                         Op.FormatDouble(Check),
                         "  ",
                         Operations.Count.ToString(CultureInfo.InvariantCulture),
                         " ",
                         string.Join(" ", Operations.Compile()), Operations.Count > 0 ? " " : ""
                     };
            return ss.SelectMany(c => c).ToArray();
        }
    }
}
