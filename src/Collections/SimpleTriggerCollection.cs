/*
 * Reads simple triggers, each a check number and an operation list, from a shared stream, and
 * writes them to simple_triggers.txt with a header and count. Slots merges the slot lists of all
 * trigger operations.
 */
using System.IO;
using TorreNex.Processor.Modules.Helpers;

namespace TorreNex.Processor.Modules.Collections
{
    public sealed class SimpleTriggerCollection : ModuleCollection<SimpleTrigger>
    {
        public SimpleTriggerCollection(ref ModuleFile stream, long records)
        {
            for (int x = 0; x < records; x++)
            {
                // The check value comes first, then the op count, then the ops, all from the
                // caller's stream position.
                var item = new SimpleTrigger { Check = stream.ReadDouble(), Operations = new OpCollection(ref stream, stream.ReadInt64()) };
                Add(item);
            }
        }

        public Slots Slots
        {
            get
            {
                var ret = new Slots();
                foreach (var t in this)
                {
                    ret.UnionWith(t.Operations.Slots);
                }
                return ret;
            }
        }

        public override void Compile(string outputPath)
        {
            using (var file = ModuleFile.GetStreamWriter(Path.Combine(outputPath, "simple_triggers.txt")))
            {
                file.WriteLine("simple_triggers_file version 1");
                file.WriteLine(Count);
                foreach (var s in this)
                {
                    file.WriteLine(s.Compile());
                }
            }
        }
    }
}
