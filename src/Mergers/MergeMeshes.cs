/*
 * Adds to the target every source mesh whose id the target lacks, under that id, and returns those
 * meshes.
 */
using System.Collections.Generic;
using System.Linq;

namespace TorreNex.Processor.Modules.Mergers
{
    public static class MergeMeshes
    {
        public static IEnumerable<Mesh> PreMerge(ModuleProcessor targetProcessor, ModuleProcessor sourceProcessor)
        {
            // ToArray fixes the list before the loop adds to the target, so the Except query is
            // not run against a changing collection.
            var newMeshes = (from k in sourceProcessor.MeshCollection.Keys.Values.Except(targetProcessor.MeshCollection.Keys.Values) select sourceProcessor.MeshCollection[k]).ToArray();
            foreach (var item in newMeshes)
            {
                targetProcessor.MeshCollection.Add(item.Id, item);
            }
            return newMeshes;
        }
    }
}
