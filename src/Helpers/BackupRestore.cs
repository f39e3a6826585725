/*
 * Backs up a folder's compiled module files into one zip beside them, and restores them by
 * extracting that zip over the folder, overwriting what is there.
 */
using Ionic.Zip;
using System.IO;

namespace TorreNex.Processor.Modules.Helpers
{
    public static class BackupRestore
    {
        private const string MergerBackupFile = @"ModuleBackup_v1.zip";

        public static void Backup(string inputPath)
        {
            using (var moduleHelper = new ZippedModuleHelper())
            {
                foreach (var file in ModuleProcessor.CompiledModFiles)
                {
                    // The archive path "/" stores each file at the zip root, so Restore's
                    // extraction puts it straight back into inputPath.
                    moduleHelper.AddFile(Path.Combine(inputPath, file), @"/");
                }
                moduleHelper.Save(Path.Combine(inputPath, MergerBackupFile));
            }
        }

        public static void Restore(string inputPath)
        {
            using (var moduleHelper = new ZippedModuleHelper(Path.Combine(inputPath, MergerBackupFile)))
            {
                moduleHelper.Extract(inputPath);
            }
        }
    }
}
