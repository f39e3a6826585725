/*
 * Reads the sound file only far enough to collect sound names; every other field is read and
 * discarded.
 */
using System;
using TorreNex.Processor.Modules.Helpers;

namespace TorreNex.Processor.Modules.Collections
{
    public sealed class SoundCollection : KeyedModuleCollection<Sound>
    {
        public SoundCollection(byte[] data)
        {
            RawData = data;

            var stream = new ModuleFile(data);

            // The third of three header words is the format version, which decides the record
            // width below.
            var version = ModuleFile.ParseInt64(stream.ReadWords(3)[2]);
            var sfxCount = stream.ReadInt64();
            for (int x = 0; x < sfxCount; x++)
            {
                // Each sfx entry is two words, both skipped.
                stream.ReadWord();
                stream.ReadWord();
            }

            var records = stream.ReadInt64();
            for (int x = 0; x < records; x++)
            {
                // The snd_ prefix of the name word is dropped.
                var sound = new Sound { Name = stream.ReadWord().Substring(4) };
                Add(sound.Name, sound);
                stream.ReadInt64();

                var soundRecords = stream.ReadInt64();
                for (int y = 0; y < soundRecords; y++)
                {
                    stream.ReadInt64();
                    // From version 3 on each sound record holds two numbers, before that one.
                    if (version >= 3)
                    {
                        stream.ReadInt64();
                    }
                }
            }
        }

        public override void Compile(string outputPath)
        {
            throw new NotSupportedException();
        }
    }
}
