/*
 * Opening a module from a folder or a zip, reading its collections, writing it back, and
 * converting operation parameters, all through ModuleProcessor on the sample modules.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using TorreNex.Processor.Modules;
using Xunit;

namespace TorreNex.Processor.Tests
{
    public class ModuleProcessorTests
    {
        [Fact]
        public void OpensFromFolderZipPathAndZipBytes()
        {
            // Zips the source into a fresh temporary copy of the target folder, so the test writes
            // nothing into the shipped sample folders.
            var zip = Path.Combine(Sample.Copy("Target"), "source.zip");
            ZipFile.CreateFromDirectory(Sample.Folder("Source"), zip);

            // The source stores both lists; v2 wins, so the version is known.
            using (var fromFolder = new ModuleProcessor(Sample.Folder("Source")))
            using (var fromZip = new ModuleProcessor(zip))
            using (var fromBytes = new ModuleProcessor(File.ReadAllBytes(zip)))
            {
                // The folder, the zip path and the zip bytes must each give the same name and
                // version.
                foreach (var module in new[] { fromFolder, fromZip, fromBytes })
                {
                    Assert.Equal("SampleSource", module.Name);
                    Assert.Equal("1.0", module.Version);
                }
            }
            // A given name is formatted, with the space becoming an underscore, and put first in
            // the package list with no version. The source's own package follows it.
            using (var named = new ModuleProcessor(zip, "My Mod"))
            {
                Assert.Equal("My_Mod", named.Name);
                Assert.Null(named.Version);
                Assert.Equal("My_Mod{version=}{!}SampleSource{version=1.0}", named.Packages.ToString());
            }
            // The target's strings hold no package list, so opening it without a name fails.
            Assert.Throws<InvalidOperationException>(() => new ModuleProcessor(Sample.Folder("Target")));
        }

        [Fact]
        public void InitModuleDataReadsEveryCollection()
        {
            using (var module = Sample.Open(Sample.Folder("Target"), "Native"))
            {
                Assert.Equal(3, module.StringCollection.Count);
                Assert.Equal("Hello", module.StringCollection["hello"].Value);
                Assert.Equal(new[] { "game_start", "shared_script", "party_slots" }, module.ScriptCollection.Select(s => s.Name));
                Assert.Equal(501, module.ScriptCollection["party_slots"].Operations[0].OpCode);
                Assert.Equal(100000000.0, module.TriggerCollection.Single().Rearm);
                Assert.Equal(542, module.TriggerCollection.Single().Conditions[0].OpCode);
                Assert.Equal(2, module.PresentationCollection["main_menu"].TriggerCollection[0].Operations.Count);
                // Collections keep the order of the file and can also be indexed by name, as the
                // assertions below do.
                Assert.Equal(new[] { "town", "arena", "multiplayer_dm" }, module.MissionTemplateCollection.Select(m => m.Name));
                Assert.Equal("Town_visit", module.MissionTemplateCollection["town"].Description);
                Assert.Equal(new[] { "gold", "day" }, module.VariableCollection);
                Assert.Equal("main_menu_nord", module.MeshCollection["mesh_main_menu_background"].Name);
                Assert.Equal(new[] { "click", "gong" }, module.SoundCollection.Select(s => s.Name));
                Assert.Equal(25, module.AnimationCollection.Count);
                Assert.Equal("man_stand", module.AnimationCollection["stand"].Sequences[0].Resource);
                // Entries 23 and 24 have bit 16777216 flipped: set on 23, cleared on 24.
                Assert.Equal(16777216, module.AnimationCollection[23].MasterFlags);
                Assert.Equal(0, module.AnimationCollection[24].MasterFlags);
                // Entry 22 is checked as a neighbour whose flags stay at zero.
                Assert.Equal(0, module.AnimationCollection[22].MasterFlags);

                // Slots come from scripts (troop, party), triggers (faction), presentations (item)
                // and mission templates (team).
                Assert.Equal(new[] { 5 }, module.Slots.GetSlotList(0));
                // The index passed to GetSlotList picks the kind of slot, and in the target each
                // kind lists a single slot number.
                Assert.Equal(new[] { 120 }, module.Slots.GetSlotList(1));
                Assert.Equal(new[] { 130 }, module.Slots.GetSlotList(2));
                Assert.Equal(new[] { 110 }, module.Slots.GetSlotList(7));
                Assert.Equal(new[] { 3 }, module.Slots.GetSlotList(9));
            }
        }

        [Fact]
        public void CompileFullModuleWritesFilesThatReadBack()
        {
            // Writes into a temporary copy so the shipped files stay untouched. The module read
            // back is then written again into a subfolder, so the two outputs can be compared.
            var folder = Sample.Copy("Target");
            var again = Path.Combine(folder, "again");
            Directory.CreateDirectory(again);
            using (var module = Sample.Open(folder, "Native"))
            {
                // Writing over the copy's own files adds the package-list strings to the target's
                // strings.
                module.CompileFullModule(folder);
            }
            // Opening without a name now works, because the written strings carry the package
            // list.
            using (var written = Sample.Open(folder))
            {
                Assert.Equal("Native", written.Name);
                // v2 stores the name plus its version in braces (empty here), while v1 stores only
                // the bare name.
                Assert.Equal("Native{version=}", written.StringCollection["doghotel_module_merger_packages_v2"].Value);
                Assert.Equal("Native", written.StringCollection["doghotel_module_merger_packages_v1"].Value);
                Assert.Equal("Hello", written.StringCollection["hello"].Value);
                Assert.Equal(25, written.AnimationCollection.Count);
                written.CompileFullModule(again);
            }
            // The second write must produce exactly the compiled file set, with nothing more and
            // nothing less.
            Assert.Equal(ModuleProcessor.CompiledModFiles.OrderBy(f => f), Directory.GetFiles(again).Select(Path.GetFileName).OrderBy(f => f));
            // Reading flips animations 23 and 24 again, so actions.txt alone differs.
            foreach (var file in ModuleProcessor.CompiledModFiles.Where(f => f != "actions.txt"))
            {
                // Every other file must have identical text, so reading and then writing changes
                // nothing.
                Assert.Equal(File.ReadAllText(Path.Combine(folder, file)), File.ReadAllText(Path.Combine(again, file)));
            }
        }

        /// <summary>
        /// Each name maps to a number with a kind in the top byte (shifted left 56 bits) and an
        /// index below it. For example, str_bye is kind 3, index 2, and the first entry of a
        /// collection, such as snd_click, has index 0.
        /// </summary>
        [Theory]
        [InlineData("reg3", (1L << 56) | 3)]
        [InlineData("$day", (2L << 56) | 1)]
        [InlineData("str_bye", (3L << 56) | 2)]
        [InlineData("mt_arena", (11L << 56) | 1)]
        [InlineData("script_party_slots", (13L << 56) | 2)]
        [InlineData("snd_click", 16L << 56)]
        [InlineData(":var4", (17L << 56) | 4)]
        [InlineData("mesh_main_menu_background", 20L << 56)]
        [InlineData("prsnt_main_menu", 21L << 56)]
        public void ParameterConvertsNameToNumberAndBack(string name, long number)
        {
            using (var module = Sample.Open(Sample.Folder("Target"), "Native"))
            {
                // Conversion must work both ways, giving the same name back from the number.
                Assert.Equal(number, module.Parameter(name));
                Assert.Equal(name, module.Parameter(number));
            }
        }

        [Fact]
        public void ParameterRules()
        {
            using (var module = Sample.Open(Sample.Folder("Target"), "Native"))
            {
                // A plain number passes through unchanged in both directions.
                Assert.Equal(12, module.Parameter("12"));
                Assert.Equal("12", module.Parameter(12L));
                // A string index with no string behind it gives null rather than a name.
                Assert.Null(module.Parameter((3L << 56) | 0xFFFFFFFFL));
                // A variable index past the target's two variables is printed as 0x followed by
                // sixteen hex digits.
                Assert.Equal("0x0200000000000005", module.Parameter((2L << 56) | 5));
                // An unrecognised name throws instead of yielding a number.
                Assert.Throws<KeyNotFoundException>(() => module.Parameter("foo_1"));
            }
        }
    }
}
