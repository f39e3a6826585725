/*
 * Adds the source scripts the target lacks, then remaps the operations of shared and new scripts
 * and merges them into the target script of the same name.
 */
using System.Collections.Generic;
using System.Linq;

namespace TorreNex.Processor.Modules.Mergers
{
    public static class MergeScripts
    {
        public static void Merge(ModuleProcessor targetProcessor, ModuleProcessor sourceProcessor, Script[] newScripts)
        {
            // Except keeps the new scripts out of the shared set, since PreMerge has already put
            // them in the target, and Concat adds them back once, so each is remapped exactly
            // once.
            foreach (var script in (from k in sourceProcessor.ScriptCollection.Keys.Values.Intersect(targetProcessor.ScriptCollection.Keys.Values).Except(newScripts.Select(s => s.Name)) select sourceProcessor.ScriptCollection[k]).ToArray().Concat(newScripts))
            {
                MergeCommon.MergeOpCollection(targetProcessor, sourceProcessor, script.Operations);
                targetProcessor.ScriptCollection[script.Name].Operations.Merge(script.Operations);
            }
        }

        public static IEnumerable<Script> PreMerge(ModuleProcessor targetProcessor, ModuleProcessor sourceProcessor)
        {
            var newScripts = (from k in sourceProcessor.ScriptCollection.Keys.Values.Except(targetProcessor.ScriptCollection.Keys.Values) select sourceProcessor.ScriptCollection[k]).ToArray();
            foreach (var script in newScripts)
            {
                targetProcessor.ScriptCollection.Add(script.Name, script);
            }
            return newScripts;
        }
    }
}
