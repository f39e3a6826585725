/*
 * MergeCommon.Merge of the sample source into the sample target, checked on the written files read
 * back, then the rules a merge rests on.
 */
using System;
using System.IO;
using System.Linq;
using TorreNex.Processor.Modules;
using TorreNex.Processor.Modules.Mergers;
using Xunit;

namespace TorreNex.Processor.Tests
{
    public class MergeTests
    {
        /// <summary>
        /// Merges the source into a copy of the target named Native, writes the result into that
        /// copy and returns the written module, read back.
        /// </summary>
        private static ModuleProcessor MergeAndReadBack(int sources = 1)
        {
            var folder = Sample.Copy("Target");
            using (var target = Sample.Open(folder, "Native"))
            {
                for (var i = 0; i < sources; i++)
                {
                    using (var source = Sample.Open(Sample.Folder("Source")))
                    {
                        MergeCommon.Merge(target, source);
                    }
                }
                target.CompileFullModule(folder);
            }
            return Sample.Open(folder);
        }

        private static long[] Parameters(ModuleProcessor module, string script, int op)
        {
            return module.ScriptCollection[script].Operations[op].Parameters;
        }

        [Fact]
        public void MergeAddsRenumbersAndMovesSlots()
        {
            using (var merged = MergeAndReadBack())
            {
                Assert.Equal("Welcome!", merged.StringCollection["welcome"].Value);
                Assert.Equal(new[] { "gold", "day", "quest_done" }, merged.VariableCollection);
                Assert.Equal("source_background", merged.MeshCollection["mesh_source_bg"].Name);
                Assert.True(merged.PresentationCollection.Contains("source_menu"));
                Assert.Equal(new[] { "game_start", "shared_script", "party_slots", "source_script", "set_rel_only" }, merged.ScriptCollection.Select(s => s.Name));

                // The shared script gets the source's ops appended, renumbered for the target:
                // string bye 1 -> 2, variable quest_done 0 -> 2, sound gong 0 -> 1 and script
                // source_script 0 -> 3.
                var shared = merged.ScriptCollection["shared_script"].Operations;
                Assert.Equal(5, shared.Count);
                Assert.Equal(new[] { (3L << 56) | 2, (2L << 56) | 2, 1, (16L << 56) | 1, (13L << 56) | 3 }, shared.Skip(1).SelectMany(o => o.Parameters));
                var menu = merged.PresentationCollection["main_menu"].TriggerCollection;
                Assert.Equal(2, menu.Count);
                Assert.Equal((3L << 56) | 3, menu[1].Operations.Single().Parameters[0]);

                // Party slot 120 (used by a target script) and faction slot 130 (used by a target
                // trigger condition) move to free slots from 100 up; both ops on 130 agree.
                var party = Parameters(merged, "source_script", 1)[1];
                var faction = Parameters(merged, "set_rel_only", 0)[1];
                Assert.InRange(party, 100, 599);
                Assert.NotEqual(120, party);
                Assert.InRange(faction, 100, 599);
                Assert.NotEqual(130, faction);
                Assert.NotEqual(110, faction);

                // The source's trigger is written after the target's, with the moved faction slot
                // in its condition and its call to source_script renumbered 0 -> 3.
                Assert.Equal(2, merged.TriggerCollection.Count);
                Assert.Equal(faction, merged.TriggerCollection[1].Conditions[0].Parameters[1]);
                Assert.Equal((13L << 56) | 3, merged.TriggerCollection[1].Operations[0].Parameters[0]);

                // The trigger in every source template reaches every target template, the one in
                // every multiplayer_ template only multiplayer_dm, the town-only one none.
                Assert.Equal(new[] { 1.0, 2.0 }, merged.MissionTemplateCollection["town"].TriggerCollection.Select(t => t.Check));
                Assert.Equal(new[] { 5.0, 2.0 }, merged.MissionTemplateCollection["arena"].TriggerCollection.Select(t => t.Check));
                Assert.Equal(new[] { 2.0, 3.0 }, merged.MissionTemplateCollection["multiplayer_dm"].TriggerCollection.Select(t => t.Check));
                Assert.Equal((2L << 56) | 2, merged.MissionTemplateCollection["arena"].TriggerCollection[1].Operations[0].Parameters[0]);

                Assert.Equal("Native{version=}{!}SampleSource{version=1.0}", merged.Packages.ToString());
            }
        }

        [Fact]
        public void MergeRules()
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                using (var merged = MergeAndReadBack())
                {
                    // The op on sound horn, which the target lacks, is dropped with a warning.
                    Assert.Contains("Warning: Unable to merge operation: 600 1 1152921504606846977", output.ToString());
                    Assert.Equal(new long[] { 1106, 501, 500, 1 }, merged.ScriptCollection["source_script"].Operations.Select(o => o.OpCode));
                    // Troop slot 5 is hardcoded: it stays, though the target uses it too.
                    Assert.Equal(new long[] { 0, 5, 2 }, Parameters(merged, "source_script", 2));
                    // The source's game_start differs only by a slot op, so nothing is appended.
                    Assert.Equal(new long[] { 2133, 500 }, merged.ScriptCollection["game_start"].Operations.Select(o => o.OpCode));
                }
            }
            finally
            {
                Console.SetOut(console);
            }
        }

        [Fact]
        public void MergeOfTwoSourcesWritesTheirSharedNewMeshOnce()
        {
            using (var merged = MergeAndReadBack(2))
            {
                Assert.Equal(new[] { "mesh_main_menu_background", "mesh_target_logo", "mesh_source_bg" }, merged.MeshCollection.Select(m => m.Id));
            }
        }
    }
}
