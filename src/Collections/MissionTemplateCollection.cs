/*
 * Parses mission templates, each with spawn records and triggers, and writes them to
 * mission_templates.txt. Nested collections read from the same stream, and Slots merges the slot
 * lists of every template's trigger operations.
 */
using System.IO;
using TorreNex.Processor.Modules.Helpers;

namespace TorreNex.Processor.Modules.Collections
{
    public sealed class MissionTemplateCollection : KeyedModuleCollection<MissionTemplate>
    {
        public MissionTemplateCollection(byte[] data)
        {
            RawData = data;

            var stream = new ModuleFile(data);

            stream.ReadWords(3); //header
            var records = stream.ReadInt64();

            for (int x = 0; x < records; x++)
            {
                stream.ReadWord(); //index

                // Initializers run top to bottom, so this order is the file order: each nested
                // collection's count is read just before that collection reads its records.
                var item = new MissionTemplate
                    {
                        Name = stream.ReadWord(),
                        Flags = stream.ReadInt64(),
                        Type = stream.ReadInt64(),
                        Description = stream.ReadWord(),
                        SpawnRecordCollection = new SpawnRecordCollection(ref stream, stream.ReadInt64()),
                        TriggerCollection = new TriggerCollection(ref stream, stream.ReadInt64())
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
            var file = ModuleFile.GetStreamWriter(Path.Combine(outputPath, "mission_templates.txt"));
            // Writes header and count with a leading space, then per template its line, the
            // description with a trailing space, a blank line, the spawn records, the trigger
            // count and triggers, and two blank lines.
            file.WriteLine("missionsfile version 1");
            file.WriteLine(string.Concat(" ", Count));
            foreach (var m in this)
            {
                file.WriteLine(m.Compile());
                file.WriteLine(m.Description + " ");
                file.WriteLine("");
                // Write, not WriteLine, so the spawn count and its trailing space share a line
                // with the first spawn record.
                file.Write(m.SpawnRecordCollection.Count + " ");
                foreach (var s in m.SpawnRecordCollection)
                {
                    file.WriteLine(s.Compile());
                }
                file.WriteLine(m.TriggerCollection.Count);
                foreach (var t in m.TriggerCollection)
                {
                    file.WriteLine(t.Compile());
                }
                file.WriteLine("");
                file.WriteLine("");
            }
            file.Close();
        }
    }
}
