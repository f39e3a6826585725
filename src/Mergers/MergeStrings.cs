/*
 * Adds to the target each source string whose name it lacks; ToArray fixes the list before adding,
 * so the query never reads a changing collection.
 */
using System.Linq;

namespace TorreNex.Processor.Modules.Mergers
{
    public static class MergeStrings
    {
        public static void PreMerge(ModuleProcessor targetProcessor, ModuleProcessor sourceProcessor)
        {
            foreach (var newString in (from k in sourceProcessor.StringCollection.Keys.Values.Except(targetProcessor.StringCollection.Keys.Values) select sourceProcessor.StringCollection[k]).ToArray())
            {
                targetProcessor.StringCollection.Add(newString.Name, newString);
            }
        }
    }
}
