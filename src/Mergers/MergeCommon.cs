/*
 * Runs one merge of a source package into a target and remaps the parameters of the operations it
 * copies. Strings, variables and meshes are added first, so parameter lookups can resolve names
 * the source introduced. New presentations, triggers and scripts are added before any operation is
 * rewritten, so references among them resolve too. Slot numbers the target already uses are moved
 * to free ones, and each move is remembered in the source's SlotTranslations.
 */
using System.Collections.Generic;
using System.Linq;
using TorreNex.Processor.Modules.Collections;

namespace TorreNex.Processor.Modules.Mergers
{
    public static class MergeCommon
    {
        private static void AddPackage(ModuleProcessor moduleProcessor, string name, string version = null)
        {
            if (moduleProcessor.Packages.Contains(name)) return;
            var package = new ModuleProcessor.Package {Name = name, Version = version};
            moduleProcessor.Packages.Add(package);
        }

        public static void MergeOpCollection(ModuleProcessor targetProcessor, ModuleProcessor sourceProcessor, OpCollection opCollection)
        {
            var failedMerges = new List<Op>();
            // Any exception drops the op with a warning; removal waits until the loop ends because
            // the collection is being enumerated.
            foreach (var op in opCollection)
            {
                try
                {
                    MergeOp(targetProcessor, sourceProcessor, op);
                }
                catch
                {
                    System.Console.WriteLine(@"Warning: Unable to merge operation: {0}", string.Join(@" ", op.Compile()));
                    failedMerges.Add(op);
                }
            }
            foreach (var op in failedMerges)
            {
                opCollection.Remove(op);
            }
        }

        private static void MergeOp(ModuleProcessor targetProcessor, ModuleProcessor sourceProcessor, Op op)
        {
            var newIds = new long[op.Parameters.Length];
            for (var ii = 0; ii < op.Parameters.Length; ii++)
            {
                // Each parameter is resolved against the source, then encoded for the target; a
                // parameter the source cannot resolve becomes -1.
                var param = sourceProcessor.Parameter(op.Parameters[ii]);
                if (param == null)
                {
                    newIds[ii] = -1;
                }
                else
                {
                    newIds[ii] = targetProcessor.Parameter(param);
                }
            }
            op.Parameters = newIds;

            int index;
            // Only ops with three parameters and opcodes 500 to 599 address slots; the tens digit
            // picks which parameter holds the slot, and the units digit gives the object type.
            if (op.Parameters.Length != 3 || op.OpCode / 100 != 5)
            {
                return;
            }
            var opClass = (int)op.OpCode / 10 % 10;
            var opType = (int)op.OpCode % 10;

            // Examples: 501 (class 0, type 1) and 550 use parameter 1; 520 and 530 use parameter
            // 2; 511, 531 and the 580s and 590s carry no slot to move.
            if (opClass == 0 || opClass == 4 || opClass == 6 || ((opClass == 1 || opClass == 5 || opClass == 7) && opType == 0))
            {
                index = 1;
            }
            else if (opClass == 2 || (opClass == 3 && opType == 0))
            {
                index = 2;
            }
            else
            {
                return;
            }

            var slot = (int)op.Parameters[index];
            // A source slot that was already moved keeps its new number, so every op that shares
            // it lands on the same target slot.
            if (sourceProcessor.SlotTranslations.ContainsKey(slot))
            {
                op.Parameters[index] = sourceProcessor.SlotTranslations[slot];
                return;
            }

            // translate source slot to target's using reserved slots
            var targetSlots = targetProcessor.Slots.GetSlotList(opType);
            if (targetSlots == null) return;
            // Reserved slots, and slots the target does not use, are left as they are.
            if (Slots.HardcodedSlots(opType).Contains(slot)) return;
            if (!targetSlots.Contains(slot)) return;
            var targetAvailSlots = new HashSet<int>();
            targetAvailSlots.UnionWith(Slots.TotalSlots);
            targetAvailSlots.ExceptWith(targetSlots);
            targetAvailSlots.ExceptWith(sourceProcessor.SlotTranslations.Values);
            // The candidates are 100..599 minus the target's used slots and the slots already
            // handed out; HashSet order decides which one is taken, and an empty set makes First
            // throw, so MergeOpCollection drops the op.
            var targetSlot = targetAvailSlots.First();
            sourceProcessor.SlotTranslations[slot] = targetSlot;
            op.Parameters[index] = targetSlot;
        }

        public static void Merge(ModuleProcessor targetProcessor, ModuleProcessor sourceProcessor)
        {
            MergeStrings.PreMerge(targetProcessor, sourceProcessor);
            MergeVariables.PreMerge(targetProcessor, sourceProcessor);
            MergeMeshes.PreMerge(targetProcessor, sourceProcessor);
            var newPresentations = MergePresentations.PreMerge(targetProcessor, sourceProcessor);
            var newTriggers = MergeTriggers.PreMerge(targetProcessor, sourceProcessor);
            var newScripts = MergeScripts.PreMerge(targetProcessor, sourceProcessor);

            MergePresentations.Merge(targetProcessor, sourceProcessor, newPresentations.ToArray());
            MergeTriggers.Merge(targetProcessor, sourceProcessor, newTriggers);
            MergeScripts.Merge(targetProcessor, sourceProcessor, newScripts.ToArray());
            MergeMissionTemplates.Merge(targetProcessor, sourceProcessor);

            AddPackage(targetProcessor, sourceProcessor.Name, sourceProcessor.Version);
        }
    }
}
