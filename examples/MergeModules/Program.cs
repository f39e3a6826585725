/*
 * The library's example: merges a source module into a target and writes the merged module.
 * Usage: MergeModules <target> <source> <output> [name], where target and source are each a folder
 * or a .zip, and name is needed only for a target whose strings hold no package list yet.
 */
using System;
using System.IO;
using TorreNex.Processor.Modules;
using TorreNex.Processor.Modules.Mergers;

namespace MergeModules
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("Usage: MergeModules <target> <source> <output> [name]");
                return 1;
            }
            using (var target = new ModuleProcessor(args[0], args.Length > 3 ? args[3] : null))
            using (var source = new ModuleProcessor(args[1]))
            {
                target.InitModuleData();
                source.InitModuleData();
                MergeCommon.Merge(target, source);
                Directory.CreateDirectory(args[2]);
                target.CompileFullModule(args[2]);
                Console.WriteLine("Name: {0}", target.Name);
                Console.WriteLine("Packages: {0}", target.Packages);
            }
            return 0;
        }
    }
}
