/*
 * Adds to the target's variables each source variable whose key the target lacks.
 */
using System.Linq;

namespace TorreNex.Processor.Modules.Mergers
{
    public static class MergeVariables
    {
        public static void PreMerge(ModuleProcessor targetProcessor, ModuleProcessor sourceProcessor)
        {
            // ToArray finishes reading both key sets before Add changes the target.
            foreach (string k in sourceProcessor.VariableCollection.Keys.Values.Except(targetProcessor.VariableCollection.Keys.Values).Select(k => sourceProcessor.VariableCollection[k]).ToArray())
            {
                targetProcessor.VariableCollection.Add(k, k);
            }
        }
    }
}
