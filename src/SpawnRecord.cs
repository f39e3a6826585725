/*
 * Holds one spawn entry of a mission template and compiles it to its numbers followed by its
 * equipment names.
 */
using System.Linq;

namespace TorreNex.Processor.Modules
{
    public sealed class SpawnRecord : IModuleItem
    {
        public long AiFlags;
        public long AlterFlags;
        public long Entry;
        public long SpawnFlags;
        public string[] TroopEquipment;
        public long Troops;

        public char[] Compile()
        {
            // Entry 1, all flags 0, Troops 3 and equipment a and b give 1 0 0 0 3 2, two spaces, a
            // b and a trailing space. With no equipment the line ends after the two spaces.
            var ss = new[]
                     {
                         (Entry + " " + SpawnFlags + " " + AlterFlags + " " + AiFlags + " "),
                         (Troops + " " + TroopEquipment.Length + " ")
                     }.Concat(new[] { " ", string.Join(" ", TroopEquipment), TroopEquipment.Length > 0 ? " " : "" });
            return ss.SelectMany(c => c).ToArray();
        }
    }
}
