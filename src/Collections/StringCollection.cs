/*
 * Parses the strings file into strings keyed by name and writes them to strings.txt with a header
 * and count.
 */
using System;
using System.IO;
using TorreNex.Processor.Modules.Helpers;

namespace TorreNex.Processor.Modules.Collections
{
    public sealed class StringCollection : KeyedModuleCollection<ModuleString>
    {
        public StringCollection(byte[] data)
        {
            RawData = data;

            var stream = new ModuleFile(data);

            stream.ReadWords(3);
            var count = stream.ReadInt64();
            for (int x = 0; x < count; x++)
            {
                // The name word loses its first four characters; the value is the next word.
                var str = new ModuleString { Name = stream.ReadWord().Substring(4), Value = stream.ReadWord() };
                // An entry with a blank name or value is skipped with a warning, but its words are
                // already read, so the following entries stay aligned.
                if (!string.IsNullOrWhiteSpace(str.Name) && !string.IsNullOrWhiteSpace(str.Value) )
                {
                    Add(str.Name, str);
                }
                else
                {
                    Console.WriteLine("Warning: Unable to add string: {0}", str.Name);
                }
            }
        }

        public override void Compile(string outputPath)
        {
            using (var file = ModuleFile.GetStreamWriter(Path.Combine(outputPath, "strings.txt")))
            {
                file.WriteLine("stringsfile version 1");
                file.WriteLine(Count);
                foreach (var s in this)
                {
                    file.WriteLine(s.Compile());
                }
            }
        }
    }
}
