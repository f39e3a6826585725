/*
 * BackupRestore on a copy of the sample target: the backup zip and a restore over changed files.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using TorreNex.Processor.Modules;
using TorreNex.Processor.Modules.Helpers;
using Xunit;

namespace TorreNex.Processor.Tests
{
    public class BackupRestoreTests
    {
        [Fact]
        public void BackupZipsCompiledFilesAndRestorePutsThemBack()
        {
            // Works on a fresh temporary copy, since Backup writes its zip into the folder and the
            // test then overwrites scripts.txt.
            var folder = Sample.Copy("Target");
            var scripts = Path.Combine(folder, "scripts.txt");
            var original = File.ReadAllText(scripts);

            BackupRestore.Backup(folder);
            using (var zip = ZipFile.OpenRead(Path.Combine(folder, "ModuleBackup_v1.zip")))
            {
                // The zip must hold exactly the compiled module files. Both sides are sorted by
                // name, so entry order does not matter.
                Assert.Equal(ModuleProcessor.CompiledModFiles.OrderBy(f => f), zip.Entries.Select(e => e.FullName).OrderBy(f => f));
            }

            File.WriteAllText(scripts, "changed");
            // Restore must undo the overwrite, giving back the text that was read before Backup
            // ran.
            BackupRestore.Restore(folder);
            Assert.Equal(original, File.ReadAllText(scripts));
        }
    }
}
