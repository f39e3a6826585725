/*
 * Parses the animation file into animations keyed by name, each with its sequences, and writes
 * them back to actions.txt. The text starts with an animation count; each animation gives name,
 * flags and master flags, then a sequence count and that many sequence rows.
 */
using System;
using System.IO;
using System.Linq;
using TorreNex.Processor.Modules.Helpers;

namespace TorreNex.Processor.Modules.Collections
{
    public sealed class AnimationCollection : KeyedModuleCollection<Animation>
    {
        public AnimationCollection(byte[] data)
        {
            RawData = data;

            var stream = new ModuleFile(data);

            var records = stream.ReadInt64();
            for (int x = 0; x < records; x++)
            {
                var animation = new Animation { Name = stream.ReadWord(), Flags = stream.ReadInt64(), MasterFlags = stream.ReadInt64() };
                // Added before its sequences are read; a repeated name is stored under a suffixed
                // key by the base Add.
                Add(animation.Name, animation);

                var seqrecords = stream.ReadInt64();
                animation.Sequences = new AnimationSequenceCollection();
                for (int y = 0; y < seqrecords; y++)
                {
                    var item = new AnimationSequence
                    {
                        Duration = stream.ReadDouble(),
                        Resource = stream.ReadWord(),
                        StartFrame = stream.ReadInt64(),
                        EndFrame = stream.ReadInt64(),
                        Flags = stream.ReadInt64(),
                        Opt1 = stream.ReadInt64(),
                    };
                    // The last four words of a row become optional numbers: the literal "0.0" is
                    // kept as null and any other word is parsed, so "0.0 1.5 0.0 2" gives null,
                    // 1.5, null, 2.
                    var sopt = stream.ReadWords(4).Select(w => w == "0.0" ? null : (double?)ModuleFile.ParseDouble(w)).ToArray();
                    item.Opt2 = sopt[0];
                    item.Opt3 = sopt[1];
                    item.Opt4 = sopt[2];
                    item.Opt5 = sopt[3];

                    animation.Sequences.Add(item);
                }
            }
        }

        public override void Compile(string outputPath)
        {
            using (var file = ModuleFile.GetStreamWriter(Path.Combine(outputPath, "actions.txt")))
            {
                // Only the animation count is written; each animation's line is followed by its
                // sequence lines without a separate count line.
                file.WriteLine(Count);
                foreach (var a in this)
                {
                    file.WriteLine(a.Compile());
                    foreach (var seq in a.Sequences)
                    {
                        file.WriteLine(seq.Compile());
                    }
                }
            }
        }
    }
}
