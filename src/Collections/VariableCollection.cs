/*
 * Reads every word of the variables file as a variable that is its own key, and writes them back
 * one per line with no count.
 */
using System.IO;
using TorreNex.Processor.Modules.Helpers;

namespace TorreNex.Processor.Modules.Collections
{
    public sealed class VariableCollection : KeyedModuleCollection<string>
    {
        public VariableCollection(byte[] data)
        {
            RawData = data;

            var stream = new ModuleFile(data);

            // Reading stops when ReadWord returns null; a repeated name is kept under a suffixed
            // key.
            for (string item; (item = stream.ReadWord()) != null; )
            {
                Add(item, item);
            }
        }

        public override void Compile(string outputPath)
        {
            using (var file = ModuleFile.GetStreamWriter(Path.Combine(outputPath, "variables.txt")))
            {
                foreach (var v in this)
                {
                    file.WriteLine(v);
                }
            }
        }
    }
}
