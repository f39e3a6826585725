/*
 * Gives tests the sample modules (Modules/Target and Modules/Source): the folder as shipped, or a
 * fresh copy in a temporary folder that a test may write into.
 */
using System;
using System.IO;
using TorreNex.Processor.Modules;

namespace TorreNex.Processor.Tests
{
    internal static class Sample
    {
        public static string Folder(string name)
        {
            return Path.Combine(AppContext.BaseDirectory, "Modules", name);
        }

        public static string Copy(string name)
        {
            var folder = Path.Combine(Path.GetTempPath(), "TorreNexTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            foreach (var file in Directory.GetFiles(Folder(name)))
            {
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            }
            return folder;
        }

        /// <summary>
        /// Opens a module as a caller does: the constructor, then InitModuleData.
        /// </summary>
        public static ModuleProcessor Open(string folder, string name = null)
        {
            var module = new ModuleProcessor(folder, name);
            module.InitModuleData();
            return module;
        }
    }
}
