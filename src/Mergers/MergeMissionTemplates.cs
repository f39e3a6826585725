/*
 * Copies mission-template triggers from the source into target templates. Identical source
 * triggers, compared by compiled text, collapse into one entry that records every source template
 * holding them. A trigger found in every source template goes to every target template. One found
 * in every source multiplayer_ template goes to the target's multiplayer_ templates. Any other
 * trigger is skipped.
 */
using System.Collections.Generic;
using System.Linq;

namespace TorreNex.Processor.Modules.Mergers
{
    public static class MergeMissionTemplates
    {
        public static void Merge(ModuleProcessor targetProcessor, ModuleProcessor sourceProcessor)
        {
            var sourceTriggerMap = new Dictionary<Trigger, HashSet<MissionTemplate>>();
            var sourceTriggersByText = new Dictionary<string, Trigger>();
            foreach (var mt in sourceProcessor.MissionTemplateCollection)
            {
                foreach (var t in mt.TriggerCollection)
                {
                    var tStr = new string(t.Compile());
                    if (!sourceTriggersByText.ContainsKey(tStr))
                    {
                        sourceTriggersByText.Add(tStr, t);
                        sourceTriggerMap.Add(t, new HashSet<MissionTemplate>());
                    }
                    // Later duplicates only add their template to the first trigger's set, so only
                    // that first instance is ever copied.
                    sourceTriggerMap[sourceTriggersByText[tStr]].Add(mt);
                }
            }

            var targetMultiplayerScenes = targetProcessor.MissionTemplateCollection.Where(t => t.Name.StartsWith("multiplayer_", System.StringComparison.Ordinal)).ToList();
            var sourceMultiplayerScenes = sourceProcessor.MissionTemplateCollection.Where(t => t.Name.StartsWith("multiplayer_", System.StringComparison.Ordinal)).ToList();
            foreach (var kv in sourceTriggerMap)
            {
                var trigger = kv.Key;
                var sourceScenes = kv.Value;
                List<MissionTemplate> targetScenesToDistribute = null;

                // Example: with 10 source templates, 3 of them multiplayer_, a trigger in all 10
                // goes everywhere; one in those 3 plus another goes to the multiplayer_ templates;
                // one in 2 of the 3 is skipped.
                if (sourceScenes.Count >= sourceProcessor.MissionTemplateCollection.Count)
                {
                    targetScenesToDistribute = targetProcessor.MissionTemplateCollection.Keys.Keys.ToList();
                }
                else
                {
                    if (!sourceMultiplayerScenes.Except(sourceScenes).Any())
                    {
                        targetScenesToDistribute = targetMultiplayerScenes;
                    }
                }

                if (targetScenesToDistribute != null)
                {
                    // Operations are remapped once, before the same trigger instance is added to
                    // each chosen template.
                    MergeCommon.MergeOpCollection(targetProcessor, sourceProcessor, trigger.Conditions);
                    MergeCommon.MergeOpCollection(targetProcessor, sourceProcessor, trigger.Operations);
                    foreach (var scene in targetScenesToDistribute)
                    {
                        scene.TriggerCollection.Add(trigger);
                    }
                }
            }
        }
    }
}
