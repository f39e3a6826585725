/*
 * Reads triggers either nested in a mission template, from the caller's stream, or from the
 * triggers file with its three header words, and writes them to triggers.txt. Both constructors
 * share the private Add, so records parse the same way.
 */
using System.IO;
using TorreNex.Processor.Modules.Helpers;

namespace TorreNex.Processor.Modules.Collections
{
    public sealed class TriggerCollection : ModuleCollection<Trigger>
    {
        public TriggerCollection(ref ModuleFile stream, long records)
        {
            Add(ref stream, records);
        }

        public TriggerCollection(byte[] data)
        {
            RawData = data;

            var stream = new ModuleFile(data);
            stream.ReadWords(3); //header
            var records = stream.ReadInt64();
            Add(ref stream, records);
        }

        private void Add(ref ModuleFile stream, long records)
        {
            for (int x = 0; x < records; x++)
            {
                // Check, delay and rearm are three numbers, then a condition op list and an
                // operation op list, each led by its count.
                var item = new Trigger()
                {
                    Check = stream.ReadDouble(),
                    Delay = stream.ReadDouble(),
                    Rearm = stream.ReadDouble(),

                    Conditions = new OpCollection(ref stream, stream.ReadInt64()),
                    Operations = new OpCollection(ref stream, stream.ReadInt64())
                };

                Add(item);
            }
        }

        /// <summary>
        /// Both Conditions and Operations feed Slots.
        /// </summary>
        public Slots Slots
        {
            get
            {
                var ret = new Slots();
                foreach (var t in this)
                {
                    ret.UnionWith(t.Conditions.Slots);
                    ret.UnionWith(t.Operations.Slots);
                }
                return ret;
            }
        }

        public override void Compile(string outputPath)
        {
            using (var file = ModuleFile.GetStreamWriter(Path.Combine(outputPath, "triggers.txt")))
            {
                file.WriteLine("triggersfile version 1");
                // The trigger count precedes the trigger lines.
                file.WriteLine(Count);
                foreach (var t in this)
                {
                    file.WriteLine(t.Compile());
                }
            }
        }
    }
}
