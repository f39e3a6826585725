/*
 * PreMerge adds to the target the source triggers that Except, using Trigger's equality, finds
 * missing there, and returns them. Merge then remaps their conditions and operations. These are
 * the same objects now held by the target, so the remapping takes effect there.
 */
using System.Collections.Generic;
using System.Linq;

namespace TorreNex.Processor.Modules.Mergers
{
    public static class MergeTriggers
    {
        public static IEnumerable<Trigger> PreMerge(ModuleProcessor targetProcessor, ModuleProcessor sourceProcessor)
        {
            var newTriggers = sourceProcessor.TriggerCollection.Except(targetProcessor.TriggerCollection).ToArray();
            foreach (var trigger in newTriggers)
            {
                targetProcessor.TriggerCollection.Add(trigger);
            }
            return newTriggers;
        }

        public static void Merge(ModuleProcessor targetProcessor, ModuleProcessor sourceProcessor, IEnumerable<Trigger> newTriggers)
        {
            foreach (var trigger in newTriggers)
            {
                MergeCommon.MergeOpCollection(targetProcessor, sourceProcessor, trigger.Conditions);
                MergeCommon.MergeOpCollection(targetProcessor, sourceProcessor, trigger.Operations);
            }
        }
    }
}
