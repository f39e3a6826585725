/*
 * Parses the mesh file into meshes keyed by their first word, not by name, and writes them back to
 * meshes.txt. Input is a count, then per mesh an id word, integer flags, a name word and nine
 * numbers: translation, rotation and scale, each as X, Y, Z.
 */
using System.IO;
using TorreNex.Processor.Modules.Helpers;

namespace TorreNex.Processor.Modules.Collections
{
    public sealed class MeshCollection : KeyedModuleCollection<Mesh>
    {
        public MeshCollection(byte[] data)
        {
            RawData = data;

            var stream = new ModuleFile(data);

            var records = stream.ReadInt64();
            for (int x = 0; x < records; x++)
            {
                var item = new Mesh
                {
                    Id = stream.ReadWord(),
                    Flags = stream.ReadInt64(),
                    Name = stream.ReadWord(),
                    TranslationX = stream.ReadDouble(),
                    TranslationY = stream.ReadDouble(),
                    TranslationZ = stream.ReadDouble(),
                    RotationX = stream.ReadDouble(),
                    RotationY = stream.ReadDouble(),
                    RotationZ = stream.ReadDouble(),
                    ScaleX = stream.ReadDouble(),
                    ScaleY = stream.ReadDouble(),
                    ScaleZ = stream.ReadDouble()
                };
                // Keyed by Id; a repeated Id is stored under a suffixed key while the item's Id
                // stays unchanged.
                Add(item.Id, item);
            }
        }

        public override void Compile(string outputPath)
        {
            using (var file = ModuleFile.GetStreamWriter(Path.Combine(outputPath, "meshes.txt")))
            {
                file.WriteLine(Count);
                foreach (var m in this)
                {
                    file.WriteLine(m.Compile());
                }
            }
        }
    }
}
