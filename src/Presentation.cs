/*
 * Holds one presentation and compiles its header line.
 */
using System;
using TorreNex.Processor.Modules.Collections;

namespace TorreNex.Processor.Modules
{
    public sealed class Presentation : IModuleItem
    {
        public string Flags;
        public string Mesh;
        public string Name;
        public SimpleTriggerCollection TriggerCollection;

        public char[] Compile()
        {
            // Flags and Mesh are written as stored strings, followed by the trigger count rather
            // than the triggers.
            return FormattableString.Invariant($"prsnt_{Name} {Flags} {Mesh} {TriggerCollection.Count}").ToCharArray();
        }
    }
}
