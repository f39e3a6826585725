/*
 * Opens a module from a folder or zip through a resource helper that it owns and disposes.
 * Construction reads only the strings; from them InitPackages takes the stored package list and
 * sets Name and Version from its first entry. InitModuleData must run before the other
 * collections, Parameter or CompileFullModule are used, because those read the collections. The
 * two Parameter methods convert between encoded operation parameters and prefixed names such as
 * str_ or script_. CompileFullModule stores the package list back in the strings before writing
 * each compiled file.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using TorreNex.Processor.Modules.Collections;
using TorreNex.Processor.Modules.Helpers;

namespace TorreNex.Processor.Modules
{
    public sealed class ModuleProcessor : IDisposable
    {
        /// <summary>
        /// One merged package: a name cleaned to allowed characters, plus an optional version.
        /// </summary>
        public sealed class Package
        {
            /// <summary>
            /// Letters, digits, underscore, dot and hyphen, used both to find a name and to strip
            /// everything else.
            /// </summary>
            const string AllowedCharacters = "a-zA-Z0-9_.-";
            /// <summary>
            /// RegexName finds the first run of allowed characters and RegexStripName each run of
            /// other characters. RegexVersion puts the text inside {version=...} in group 2.
            /// </summary>
            private static readonly Regex RegexName = new Regex($"([{AllowedCharacters}]+)"),
                                          RegexStripName = new Regex($"([^{AllowedCharacters}]+)"),
                                          RegexVersion = new Regex("({version=([a-zA-Z0-9_.-]+)})");
            string _name;

            /// <summary>
            /// Each run of other characters becomes one underscore, so My Mod! becomes My_Mod_.
            /// </summary>
            public static string FormatName(string name)
            {
                return RegexStripName.Replace(name, "_");
            }

            /// <summary>
            /// Cleaning in the setter means every stored name is already in the form that lookups
            /// compare against.
            /// </summary>
            public string Name { get { return _name; } set { _name = FormatName(value); } }
            public string Version;

            public override string ToString()
            {
                // A package named Foo with version 1.2 gives Foo{version=1.2}; a null version
                // leaves the braces empty after the equals sign.
                return $"{Name}{{version={Version}}}";
            }

            public string ToStringv1()
            {
                return Name;
            }

            /// <summary>
            /// Foo{version=1.2} parses to name Foo and version 1.2, because the name is only the
            /// first run of allowed characters. A missing or blank version becomes null.
            /// </summary>
            public static Package FromString(string packageString)
            {
                var v = RegexVersion.Match(packageString).Groups[2].Value;
                return new Package { Name = RegexName.Match(packageString).Value, Version = string.IsNullOrWhiteSpace(v) ? null : v };
            }
        }

        public sealed class PackageCollection : Collection<Package>
        {
            /// <summary>
            /// Ids under which the list is stored in the strings: v2 keeps versions, v1 keeps names
            /// only.
            /// </summary>
            public const string Idv1 = "doghotel_module_merger_packages_v1";
            public const string Idv2 = "doghotel_module_merger_packages_v2";
            const string Delimiter = "{!}";

            /// <summary>
            /// The query name is cleaned first, so My Mod finds a package stored as My_Mod.
            /// </summary>
            public bool Contains(string name)
            {
                return this.Any(p => p.Name == Package.FormatName(name));
            }

            public Package FirstOrDefault(string name)
            {
                return this.FirstOrDefault(p => p.Name == Package.FormatName(name));
            }

            /// <summary>
            /// Two packages give A{version=1}{!}B{version=2}.
            /// </summary>
            public override string ToString()
            {
                return string.Join(Delimiter, this.Select(a => a.ToString()));
            }

            public string ToStringv1()
            {
                return string.Join(Delimiter, this.Select(a => a.ToStringv1()));
            }

            /// <summary>
            /// Empty entries are kept, so an empty string yields one package with an empty name.
            /// </summary>
            public static PackageCollection FromString(string packages)
            {
                var ret = new PackageCollection();
                foreach (var p in packages.Split(new string[] { Delimiter }, StringSplitOptions.None).Select(Package.FromString))
                    ret.Add(p);
                return ret;
            }
        }

        /// <summary>
        /// Tries the alternatives in order at each position. So reg3 gives tag reg and 3, and $gold
        /// gives $ and gold. And script_a_b gives script_ and a_b, because the last form stops at
        /// the first underscore.
        /// </summary>
        static readonly Regex TagRegex = new Regex(@"(:var|\$|@|reg|[^_]*_)(.*)");

        /// <summary>
        /// Maps tag text to the id kept in the top byte of an encoded parameter. A tag missing
        /// here, such as foo_, makes Parameter(string) throw KeyNotFoundException.
        /// </summary>
        static readonly Dictionary<string, int> TagMap = new Dictionary<string, int>
                                                         {
                                                             { "reg", 1 },
                                                             { "$", 2 },
                                                             { "str_", 3 },
                                                             { "itm_", 4 },
                                                             { "trp_", 5 },
                                                             { "fac_", 6 },
                                                             { "qst_", 7 },
                                                             { "pt_", 8 },
                                                             { "p_", 9 },
                                                             { "scn_", 10 },
                                                             { "mt_", 11 },
                                                             { "mnu_", 12 },
                                                             { "script_", 13 },
                                                             { "psys_", 14 },
                                                             { "spr_", 15 },
                                                             { "snd_", 16 },
                                                             { ":var", 17 },
                                                             { "icon_", 18 },
                                                             { "skl_", 19 },
                                                             { "mesh_", 20 },
                                                             { "prsnt_", 21 },
                                                             { "@", 22 },
                                                             { "track_", 23 },
                                                             { "tableau_", 24 },
                                                             { "anim_", 25 }
                                                         };

        private bool _disposed;
        private readonly IResourceHelper _resourceHelper;

        public string Name, Version;
        public readonly StringCollection StringCollection;

        public MissionTemplateCollection MissionTemplateCollection;

        public PresentationCollection PresentationCollection;

        public ScriptCollection ScriptCollection;

        public TriggerCollection TriggerCollection;

        public VariableCollection VariableCollection;

        public MeshCollection MeshCollection;

        public SoundCollection SoundCollection;

        public AnimationCollection AnimationCollection;

        /// <summary>
        /// The first entry is this module; later entries are packages merged into it.
        /// </summary>
        public PackageCollection Packages;

        /// <summary>
        /// Files that CompileFullModule writes, in this order. A file is written only if it is
        /// named here and also has an entry in that method's table.
        /// </summary>
        public static IEnumerable<string> CompiledModFiles
        {
            get
            {
                return new[]
                       {
                           "scripts.txt",
                           "strings.txt",
                           "triggers.txt",
                           "presentations.txt",
                           "mission_templates.txt",
                           "variables.txt",
                           "meshes.txt",
                           "actions.txt",
                       };
            }
        }

        /// <summary>
        /// Prefers the v2 list, which carries versions, over v1. A given name is inserted first and
        /// becomes Name with a null Version. Stored A{version=2}{!}B with no name gives Name A and
        /// Version 2. With no stored list and no name the collection is empty, and First throws
        /// InvalidOperationException.
        /// </summary>
        void InitPackages(string name = null)
        {
            Packages = new PackageCollection();
            if (StringCollection.Contains(PackageCollection.Idv2))
            {
                Packages = PackageCollection.FromString(StringCollection[PackageCollection.Idv2].Value);
            }
            else if (StringCollection.Contains(PackageCollection.Idv1))
            {
                Packages = PackageCollection.FromString(StringCollection[PackageCollection.Idv1].Value);
            }

            if (name != null)
                Packages.Insert(0, new Package { Name = name });

            var p = Packages.First();
            Name = p.Name;
            Version = p.Version;
        }

		public readonly Dictionary<int, int> SlotTranslations = new Dictionary<int, int>();

        /// <summary>
        /// The .zip test is ordinal and case-sensitive, so a path ending in .ZIP is treated as a
        /// folder. Strings load here because InitPackages reads them; the other collections stay
        /// null until InitModuleData.
        /// </summary>
        public ModuleProcessor(string modulePath, string name = null)
        {
            if (modulePath.EndsWith(".zip", StringComparison.Ordinal))
            {
                _resourceHelper = new ZippedModuleHelper(modulePath);
            }
            else
            {
                _resourceHelper = new PathModuleHelper(modulePath);
            }
            
            this.StringCollection = new StringCollection(_resourceHelper.GetFile("strings.txt"));

            this.InitPackages(name);
        }

        public ModuleProcessor(byte[] moduleZipFile, string name = null)
        {
            _resourceHelper = new ZippedModuleHelper(moduleZipFile);
            StringCollection = new StringCollection(_resourceHelper.GetFile("strings.txt"));

            this.InitPackages(name);
        }

		/// <summary>
		/// Rebuilt by each InitModuleData call from the slots of scripts, triggers, presentations
		/// and mission templates.
		/// </summary>
		public Slots Slots { get; private set; }

        /// <summary>
        /// Disposes of managed and unmanaged resources allocated via this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        [SuppressMessage("ReSharper", "UseNullPropagation")]
        private void Dispose(bool disposeManagedResources)
        {
            // Only an explicit Dispose releases the helper; the finalizer passes false and returns
            // at once, and the flag turns repeat calls into no-ops.
            if (!disposeManagedResources || _disposed)
                return;

            _disposed = true;

            // dispose managed resources
            if (_resourceHelper != null)
                _resourceHelper.Dispose();
            // After disposing there is nothing left for the finalizer, so it is skipped.
            GC.SuppressFinalize(this);
        }

        ~ModuleProcessor()
        {
            Dispose(false);
        }

        public string Parameter(long value)
        {
            // value = discriminator(8bits) + index(56bits)

            var tagId = (int)(value >> 56);
            // The shift keeps the sign, and the cast keeps only the low 32 bits as the index. (3L
            // << 56) | 5 gives tag 3 and index 5, which prints as str_ followed by the name of
            // string 5. An input of -1 gives tag -1 and prints as plain -1. Tags not handled below
            // also print as plain numbers.
            var index = (int)value;

            // An index of -1 under a positive tag yields null instead of a name.
            if (index == -1 && tagId > 0)
                return null;
            switch (tagId)
            {
                case 0:
                    return value.ToString(CultureInfo.InvariantCulture);
                case 1:
                    return $"reg{index}";
                case 2:
                    if (index < VariableCollection.Count)
                        return $"${VariableCollection[index]}";
                    // Variable indices past the end print the whole value as 16 hex digits.
                    return FormattableString.Invariant($"0x{value:x16}");
                case 3:
                    return $"str_{StringCollection[index].Name}";
                case 11:
                    return $"mt_{MissionTemplateCollection[index].Name}";
                case 13:
                    return $"script_{ScriptCollection[index].Name}";
                case 16:
                    return $"snd_{SoundCollection[index].Name}";
                case 17:
                    return $":var{Convert.ToString(index, CultureInfo.InvariantCulture)}";
                case 20:
                    // Mesh returns its Id as stored, with no prefix added.
                    return MeshCollection[index].Id;
                case 21:
                    return $"prsnt_{PresentationCollection[index].Name}";
            }
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Splits a value into tag and rest; when nothing matches, the tag is null and the whole
        /// value is returned.
        /// </summary>
        private static string ParamTag(string value, out string tag)
        {
            var matches = TagRegex.Matches(value);
            if (matches.Count == 0)
            {
                tag = null;
                return value;
            }
            var groups = matches[0].Groups;
            tag = groups[1].ToString();
            return groups[2].ToString();
        }

		/// <summary>
		/// This function parameterizes values that are passed into triggers, variables, presentations, meshes, and scripts.
		/// </summary>
		public long Parameter(string value)
		{
            // value = "type_name"
		    string tagName;
		    var name = ParamTag(value, out tagName);
            // No tag means tag 0, which GetParamIndex parses as a plain long.
            var tagId = tagName == null ? 0 : TagMap[tagName];

			// The cast applies before the shift, which puts the tag in the top byte. For example,
			// script_init, where init is script 4, gives 4 | (13L << 56).
			return GetParamIndex(name, tagId) | (long)tagId << 56;
		}

        /// <summary>
        /// Registers and :var parse the digits after the tag, and other handled tags look the name
        /// up and return its position. Untagged or unhandled tags parse the text as a long.
        /// </summary>
        private long GetParamIndex(string value, int tagId)
        {
            switch (tagId)
            {
                case 1: // Register
                    return int.Parse(value, CultureInfo.InvariantCulture);
                case 2: // Variable (Global string)
                    return VariableCollection.IndexOf(value);
                case 3: // String
                    // Fetches the entry by name, then returns its position in the collection.
                    return StringCollection.IndexOf(StringCollection[value]);
                case 11: // Mission Template
                    return MissionTemplateCollection.IndexOf(MissionTemplateCollection[value]);
                case 13: // Scripts
                    return ScriptCollection.IndexOf(ScriptCollection[value]);
                case 16: // Sound
                    // First throws InvalidOperationException when no sound has this name; the mesh
                    // case below, which compares the whole Id, behaves the same way.
                    return SoundCollection.IndexOf(SoundCollection.First(x => x.Name.Equals(value)));
                case 17: // Variables (":var")
                    return int.Parse(value, CultureInfo.InvariantCulture);
                case 20: // Mesh
                    return MeshCollection.IndexOf(MeshCollection.First(x => x.Id.Equals("mesh_" + value)));
                case 21: // Presentations
                    return PresentationCollection.IndexOf(PresentationCollection[value]);
            }
            return long.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Needs InitModuleData first, because the table binds to each collection when it is built.
        /// </summary>
        public void CompileFullModule(string outputPath)
        {
            var methods = new Dictionary<string, Action<string>>
            {
                {"scripts.txt", ScriptCollection.Compile},
                {"strings.txt", StringCollection.Compile},
                {"triggers.txt", TriggerCollection.Compile},
                {"presentations.txt", PresentationCollection.Compile},
                {"variables.txt", VariableCollection.Compile},
                {"mission_templates.txt", MissionTemplateCollection.Compile},
                {"meshes.txt", MeshCollection.Compile},
                {"actions.txt", AnimationCollection.Compile}
            };

            // Both package ids are removed and added again, so strings.txt carries the current
            // list once under each id: v2 with versions and v1 with names only.
            if (StringCollection.Contains(PackageCollection.Idv2))
                StringCollection.Remove(PackageCollection.Idv2);
            StringCollection.Add(PackageCollection.Idv2, new ModuleString { Name = PackageCollection.Idv2, Value = Packages.ToString() });
            if (StringCollection.Contains(PackageCollection.Idv1))
                StringCollection.Remove(PackageCollection.Idv1);
            StringCollection.Add(PackageCollection.Idv1, new ModuleString { Name = PackageCollection.Idv1, Value = Packages.ToStringv1() });

            foreach (var file in CompiledModFiles)
            {
                methods[file](outputPath);
            }
        }

        /// <summary>
        /// Calling again replaces every collection and Slots with fresh data from the files.
        /// </summary>
        public void InitModuleData()
        {
            Slots = new Slots();
            ScriptCollection =
                new ScriptCollection(_resourceHelper.GetFile("scripts.txt"));
            
            TriggerCollection =
                new TriggerCollection(_resourceHelper.GetFile("triggers.txt"));

            PresentationCollection =
                new PresentationCollection(_resourceHelper.GetFile("presentations.txt"));

            MissionTemplateCollection =
                new MissionTemplateCollection(_resourceHelper.GetFile("mission_templates.txt"));

            VariableCollection =
                new VariableCollection(_resourceHelper.GetFile("variables.txt"));

            MeshCollection =
                new MeshCollection(_resourceHelper.GetFile("meshes.txt"));

            AnimationCollection =
                new AnimationCollection(_resourceHelper.GetFile("actions.txt"));

			// With more than 24 animations, entries 23 and 24 exist, and the XOR flips one
			// MasterFlags bit in each. Because the collection is reread just above, each call
			// flips the bit once on freshly read data.
			if (AnimationCollection.Count > 24)
			{
				for (int i = 23; i <= 24; i++)
				 AnimationCollection[i].MasterFlags ^= 16777216; 
			}

            // Sounds are read for parameter lookups but are not among the files CompileFullModule
            // writes.
            SoundCollection =
                    new SoundCollection(this._resourceHelper.GetFile("sounds.txt"));
            

            // Slots gathers the slots of these four collections; meshes, variables, animations and
            // sounds add none.
            Slots.UnionWith(ScriptCollection.Slots);
            Slots.UnionWith(TriggerCollection.Slots);
            Slots.UnionWith(PresentationCollection.Slots);
            Slots.UnionWith(MissionTemplateCollection.Slots);
        }
    }
}
