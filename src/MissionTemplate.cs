/*
 * Holds one mission template with its spawn records and triggers, but compiles only its header
 * line.
 */
using System;
using TorreNex.Processor.Modules.Collections;

namespace TorreNex.Processor.Modules
{
    public sealed class MissionTemplate : IModuleItem
    {
        public string Description;
        public long Flags;
        public string Name;
        public SpawnRecordCollection SpawnRecordCollection;
        public TriggerCollection TriggerCollection;
        public long Type;

        public char[] Compile()
        {
            // Writes the name twice, once after mst_, then the flags, two spaces and the type;
            // spawn records and triggers are not part of this text.
            return FormattableString.Invariant($"mst_{Name} {Name} {Flags}  {Type}").ToCharArray();
        }
    }
}
