/*
 * Parses scripts, each a name and an operation list, into a collection keyed by name and writes
 * them to scripts.txt; Slots merges the slot lists of all scripts' operations.
 */
using System.IO;
using TorreNex.Processor.Modules.Helpers;

namespace TorreNex.Processor.Modules.Collections
{
    public sealed class ScriptCollection : KeyedModuleCollection<Script>
    {
        public ScriptCollection(byte[] data)
        {
            RawData = data;

            var stream = new ModuleFile(data);

            stream.ReadWords(3); //header
            var records = stream.ReadInt64();

            for (int x = 0; x < records; x++)
            {
                var item = new Script
                {
                    Name = stream.ReadWord()
                };
                stream.ReadWord(); //index
                // The op count is kept on the script as Records and then used to read that many
                // ops.
                item.Records = stream.ReadInt64();

                item.Operations = new OpCollection(ref stream, item.Records);
                Add(item.Name, item);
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
            using (var file = ModuleFile.GetStreamWriter(Path.Combine(outputPath, "scripts.txt")))
            {
                file.WriteLine("scriptsfile version 1");
                file.WriteLine(Count);
                foreach (var s in this)
                {
                    // Every script is written with -1 after its name, whatever index word was
                    // read.
                    file.WriteLine("{0} -1", s.Name);
                    file.WriteLine(s.Compile());
                }
            }
        }
    }
}
