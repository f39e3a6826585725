/*
 * Tracks, per object type, which data-slot numbers a module uses, so a merge can move clashing
 * slots elsewhere. Each instance keeps one set per type, reached by a type code 0 to 10 through
 * GetSlotList, and UnionWith folds in another instance's sets type by type. Static members give
 * the shared range that slots may be moved into and the per-type slots that never move.
 */
using System.Collections.Generic;
using System.Linq;

namespace TorreNex.Processor.Modules
{
    public sealed class Slots
    {
        /// <summary>
        /// Range(100, 500) yields 500 numbers, 100 through 599; a clashing slot can only be moved
        /// to one of these.
        /// </summary>
        public static readonly HashSet<int> TotalSlots = new HashSet<int>(Enumerable.Range(100, 500));
        /// <summary>
        /// Type codes 0 and 5 reserve slots 0..161 and 0..26; HardcodedSlots hands out these same
        /// set instances, so callers must not change them.
        /// </summary>
        private static readonly Dictionary<int, HashSet<int>> HardcodedSlotListMap = new Dictionary<int, HashSet<int>>
        {
            {0, new HashSet<int>(Enumerable.Range(0, 162))},
            {5, new HashSet<int>(Enumerable.Range(0, 27))}
        };

        private readonly Dictionary<int, HashSet<int>> _slotListMap;
        private readonly HashSet<int> _agent = new HashSet<int>();
        private readonly HashSet<int> _faction = new HashSet<int>();
        private readonly HashSet<int> _item = new HashSet<int>();
        private readonly HashSet<int> _party = new HashSet<int>();
        private readonly HashSet<int> _partyTemplate = new HashSet<int>();
        private readonly HashSet<int> _player = new HashSet<int>();
        private readonly HashSet<int> _quest = new HashSet<int>();
        private readonly HashSet<int> _scene = new HashSet<int>();
        private readonly HashSet<int> _sceneProp = new HashSet<int>();
        private readonly HashSet<int> _team = new HashSet<int>();
        private readonly HashSet<int> _troop = new HashSet<int>();

        public Slots()
        {
            // Codes outside 0..10 have no entry, so GetSlotList throws KeyNotFoundException for
            // them.
            _slotListMap = new Dictionary<int, HashSet<int>>
            {
                {0, _troop},
                {1, _party},
                {2, _faction},
                {3, _scene},
                {4, _partyTemplate},
                {5, _agent},
                {6, _quest},
                {7, _item},
                {8, _player},
                {9, _team},
                {10, _sceneProp}
            };
        }

        public void UnionWith(Slots source)
        {
            _troop.UnionWith(source._troop);
            _party.UnionWith(source._party);
            _faction.UnionWith(source._faction);
            _scene.UnionWith(source._scene);
            _partyTemplate.UnionWith(source._partyTemplate);
            _agent.UnionWith(source._agent);
            _quest.UnionWith(source._quest);
            _item.UnionWith(source._item);
            _player.UnionWith(source._player);
            _team.UnionWith(source._team);
            _sceneProp.UnionWith(source._sceneProp);
        }

        public static HashSet<int> HardcodedSlots(int typeCode)
        {
            HashSet<int> slots;
            // An unknown code gets a fresh empty set, so Contains on it is simply false.
            return HardcodedSlotListMap.TryGetValue(typeCode, out slots) ? slots : new HashSet<int>();
        }

        public HashSet<int> GetSlotList(int typeCode)
        {
            return _slotListMap[typeCode];
        }
    }
}
