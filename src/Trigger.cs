/*
 * Holds a timed trigger with check, delay and rearm intervals, its condition operations and its
 * action operations, and compiles all of them into one text record.
 */
using System.Linq;
using TorreNex.Processor.Modules.Collections;

namespace TorreNex.Processor.Modules
{
    public sealed class Trigger : IModuleItem
    {
        public double Check;
        /// <summary>
        /// Trigger conditions are a list of one or more operations that, if all true, cause the trigger to run.
        /// </summary>
        public OpCollection Conditions;
        public double Delay;
        public OpCollection Operations;
        public double Rearm;

        public char[] Compile()
        {
            // Writes the three intervals and two spaces, then each list as its count followed by
            // its operations. Conditions are followed by two spaces when present and one space
            // when empty. All zeros with empty lists give 0.000000 0.000000 0.000000, two spaces,
            // 0, two spaces, 0 and one space.
            var ss = new[]
                     {
                         Op.FormatDouble(Check),
                         " ",
                         Op.FormatDouble(Delay),
                         " ",
                         Op.FormatDouble(Rearm),
                         "  ",
                         Conditions.Count + " ",
                         string.Join(" ", Conditions.Compile()),
                         Conditions.Count > 0 ? "  " : " ",
                         Operations.Count + " ",
                         string.Join(" ", Operations.Compile()),
                         Operations.Count > 0 ? " " : ""
                     };
            return ss.SelectMany(c => c).ToArray();
        }
    }
}
