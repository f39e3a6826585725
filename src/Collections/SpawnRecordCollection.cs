/*
 * Reads a mission template's spawn records from the shared stream; MissionTemplateCollection
 * writes them out, so Compile here throws.
 */
using System;
using TorreNex.Processor.Modules.Helpers;

namespace TorreNex.Processor.Modules.Collections
{
    public sealed class SpawnRecordCollection : ModuleCollection<SpawnRecord>
    {
        public SpawnRecordCollection(ref ModuleFile stream, long records)
        {
            for (int x = 0; x < records; x++)
            {
                // Five integers, then an equipment count and that many equipment words; the count
                // is read before ReadWords runs because it is its argument.
                var item = new SpawnRecord
                {
                    Entry = stream.ReadInt64(),
                    SpawnFlags = stream.ReadInt64(),
                    AlterFlags = stream.ReadInt64(),
                    AiFlags = stream.ReadInt64(),
                    Troops = stream.ReadInt64(),
                    TroopEquipment = stream.ReadWords((int)stream.ReadInt64())
                };
                Add(item);
            }
        }

        public override void Compile(string outputPath)
        {
            throw new NotSupportedException();
        }
    }
}
