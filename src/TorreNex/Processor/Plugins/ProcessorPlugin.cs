/*
 * Base for processor plugins: it holds a name, a fixed string collection, replaceable module
 * collections and a slot translation map, and leaves loading of the module collections to each
 * subclass through InitModuleData.
 */
using System.Collections.Generic;
using TorreNex.Processor.Modules;
using TorreNex.Processor.Modules.Collections;
using TorreNex.Processor.Modules.Helpers;

namespace TorreNex.Processor.Plugins
{
    public abstract class ProcessorPlugin
    {
        private readonly IResourceHelper _resourceHelper;

        public readonly string Name;

        public readonly StringCollection StringCollection;

        public MissionTemplateCollection MissionTemplateCollection;

        public PresentationCollection PresentationCollection;

        public ScriptCollection ScriptCollection;

        public TriggerCollection TriggerCollection;

        public VariableCollection VariableCollection;

        public MeshCollection MeshCollection;

        public SoundCollection SoundCollection;

        /// <summary>
        /// The reference is fixed, but any holder of the plugin can still add or change entries.
        /// </summary>
        public readonly Dictionary<int, int> SlotTranslations = new Dictionary<int, int>();


        public abstract void InitModuleData();
    }
}
