/*
 * Adds the source presentations whose names the target lacks, then remaps operations. For
 * presentations both sides share, each source trigger is remapped and appended to the target's
 * presentation. New presentations are already in the target as the same objects, so their trigger
 * operations are remapped in place. Only trigger operations are remapped here.
 */
using System.Collections.Generic;
using System.Linq;
using TorreNex.Processor.Modules.Collections;

namespace TorreNex.Processor.Modules.Mergers
{
    public static class MergePresentations
    {
        public static void Merge(ModuleProcessor targetProcessor, ModuleProcessor sourceProcessor, Presentation[] newPresentations)
        {
            // After PreMerge the new presentations are in the target too, so Intersect would
            // include them; Except keeps them out of the append step.
            var existingPresentations = (from k in sourceProcessor.PresentationCollection.Keys.Values.Intersect(targetProcessor.PresentationCollection.Keys.Values).Except(newPresentations.Select(s => s.Name)) select sourceProcessor.PresentationCollection[k]).ToArray();
            foreach (var presentation in existingPresentations)
            {
                foreach (var trigger in presentation.TriggerCollection)
                {
                    MergeCommon.MergeOpCollection(targetProcessor, sourceProcessor, trigger.Operations);
                    targetProcessor.PresentationCollection[presentation.Name].TriggerCollection.Add(trigger);
                }
            }

            // Flattens the new presentations into one op collection per trigger.
            var opCollectionCollection = (from k in newPresentations from simpleTrigger in k.TriggerCollection select simpleTrigger.Operations).ToArray();
            foreach (var opCollection in opCollectionCollection)
            {
                MergeCommon.MergeOpCollection(targetProcessor, sourceProcessor, opCollection);
            }
        }

        public static IEnumerable<Presentation> PreMerge(ModuleProcessor targetProcessor, ModuleProcessor sourceProcessor)
        {
            var newPresentations = (from k in sourceProcessor.PresentationCollection.Keys.Values.Except(targetProcessor.PresentationCollection.Keys.Values) select sourceProcessor.PresentationCollection[k]).ToArray();
            foreach (var presentation in newPresentations)
            {
                targetProcessor.PresentationCollection.Add(presentation.Name, presentation);
            }
            return newPresentations;
        }
    }
}
