/*
 * Parses presentations, each with a name, flags word, mesh word and simple triggers, into a
 * collection keyed by name, and writes them to presentations.txt. Slots gathers the slot lists of
 * all their trigger operations.
 */
using System.IO;
using TorreNex.Processor.Modules.Helpers;

namespace TorreNex.Processor.Modules.Collections
{
    public sealed class PresentationCollection : KeyedModuleCollection<Presentation>
    {
        public PresentationCollection(byte[] data)
        {
            RawData = data;

            var stream = new ModuleFile(data);

            stream.ReadWords(3); //header
            var records = stream.ReadInt64();

            for (int x = 0; x < records; x++)
            {
                // The name word loses its first six characters and flags stay as text; the trigger
                // count is read right after the mesh word, then the triggers themselves.
                var item = new Presentation
                {
                    Name = stream.ReadWord().Substring(6),
                    Flags = stream.ReadWord(),
                    Mesh = stream.ReadWord(),

                    TriggerCollection = new SimpleTriggerCollection(ref stream, stream.ReadInt64())
                };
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
                    ret.UnionWith(t.TriggerCollection.Slots);
                }
                return ret;
            }
        }

        public override void Compile(string outputPath)
        {
            using (var file = ModuleFile.GetStreamWriter(Path.Combine(outputPath, "presentations.txt")))
            {
                file.WriteLine("presentationsfile version 1");
                file.WriteLine(string.Concat(" ", Count));
                foreach (var m in this)
                {
                    file.WriteLine(m.Compile());

                    // Each trigger goes on its own line after the presentation's line, and two
                    // blank lines end the entry.
                    foreach (var t in m.TriggerCollection)
                    {
                        file.WriteLine(t.Compile());
                    }
                    file.WriteLine("");
                    file.WriteLine("");
                }
            }
        }
    }
}
