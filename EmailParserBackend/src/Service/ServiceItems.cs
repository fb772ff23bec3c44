using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using EmailParserBackend.EmailSources;
using EmailParserBackend.Parsers;
using EmailParserBackend.Static;
using Action = EmailParserBackend.Actions.Action;

namespace EmailParserBackend
{
    /// <summary>
    /// The item and group operations. The UI holds five flat lists (ListType); here the filters
    /// live inside their source and the fields inside their parser, so each change is made on the
    /// flat list and then handed back, each filter to the source it filters and each field to the
    /// parser it belongs to. Every change takes mutex_operation_in_progress, asks for a save and
    /// sends an item_status_changed event for each item it touched; the event ids are returned.
    /// </summary>
    public partial class Service
    {
        [OperationContract]
        public int GetNewId()
        {
            lock (mutex_operation_in_progress)
                return Settings.GetNewId();
        }

        [OperationContract]
        public Item GetItem(int id)
        {
            return Settings.GetItemFromId(id);
        }

        [OperationContract]
        public List<Item> GetList(ListType list_type)
        {
            return GetFlatList(list_type);
        }

        /// <summary>Ids that are 0 or already taken get a new one.</summary>
        [OperationContract]
        public List<ulong> AddItems(ListType list_type, List<Item> new_items, int position)
        {
            return ChangeSettings(() =>
            {
                foreach (Item item in new_items)
                    if (item.id <= 0 || Settings.GetItemFromId(item.id) != null) item.id = Settings.GetNewId();
                var list = GetFlatList(list_type);
                list.InsertRange(Math.Max(0, Math.Min(position, list.Count)), new_items);
                SetFlatList(list_type, list);
                return new_items;
            });
        }

        [OperationContract]
        public List<ulong> DeleteItems(List<int> ids)
        {
            return ChangeSettings(() =>
            {
                var items = ids.Select(Settings.GetItemFromId).Where(item => item != null).ToList();
                foreach (Item item in items)
                    SetFlatList(ListTypeOf(item), GetFlatList(ListTypeOf(item)).Where(i => i != item).ToList());
                return items;
            });
        }

        /// <summary>Each item takes the place of the one with its id.</summary>
        [OperationContract]
        public List<ulong> ReplaceItems(List<Item> new_items)
        {
            return ChangeSettings(() =>
            {
                foreach (Item item in new_items)
                {
                    var list = GetFlatList(ListTypeOf(item));
                    int index = list.FindIndex(i => i.id == item.id);
                    if (index < 0) throw new FaultException("There is no item with id " + item.id + " to replace");
                    list[index] = item;
                    SetFlatList(ListTypeOf(item), list);
                }
                return new_items;
            });
        }

        [OperationContract]
        public List<ulong> MoveItems(ListType list_type, List<MovePair> moves)
        {
            return ChangeSettings(() =>
            {
                var list = GetFlatList(list_type);
                var moved = new List<Item>();
                foreach (MovePair move in moves)
                {
                    moved.Add(list[move.old_index]);
                    list.RemoveAt(move.old_index);
                    list.Insert(move.new_index, moved.Last());
                }
                SetFlatList(list_type, list);
                return moved;
            });
        }

        [OperationContract]
        public List<ulong> SwapItems(ListType list_type, List<SwapPair> swaps)
        {
            return ChangeSettings(() =>
            {
                var list = GetFlatList(list_type);
                foreach (SwapPair swap in swaps)
                {
                    Item first = list[swap.first_index];
                    list[swap.first_index] = list[swap.second_index];
                    list[swap.second_index] = first;
                }
                SetFlatList(list_type, list);
                return swaps.SelectMany(swap => new[] { list[swap.first_index], list[swap.second_index] }).Distinct();
            });
        }

        /// <summary>The items at these indexes, in this order, go to new_index of the list without them.</summary>
        [OperationContract]
        public List<ulong> MoveItems2(ListType list_type, List<int> indexes, int new_index)
        {
            return ChangeSettings(() =>
            {
                var list = GetFlatList(list_type);
                var moved = indexes.Select(index => list[index]).ToList();
                list.RemoveAll(moved.Contains);
                list.InsertRange(new_index, moved);
                SetFlatList(list_type, list);
                return moved;
            });
        }

        [OperationContract]
        public ulong SetList(ListType list_type, List<Item> list)
        {
            return ChangeSettings(() =>
            {
                SetFlatList(list_type, list);
                return list;
            }).LastOrDefault();
        }

        [OperationContract]
        public List<ItemGroup> GetGroupsList()
        {
            return Settings.groups;
        }

        /// <summary>The event sent names no item (id 0): a group is not an item.</summary>
        [OperationContract]
        public ulong SetGroupList(List<ItemGroup> groups_list)
        {
            lock (mutex_operation_in_progress)
            {
                Settings.groups = groups_list;
                settings_not_saved_flag.Set();
                return OutputHandler.SendEvent(new Event { event_type = EventType.item_status_changed });
            }
        }

        [OperationContract]
        public string GetItemStatus(int item_id)
        {
            return Settings.GetItemFromId(item_id).GetStatus();
        }

        [OperationContract]
        public List<ItemIdStatusPair> GetItemsStatus(List<int> items_id)
        {
            return items_id.Select(id => new ItemIdStatusPair { item_id = id, status = GetItemStatus(id) }).ToList();
        }

        [OperationContract]
        public void ResetSource(int email_source_id)
        {
            Settings.email_sources.First(source => source.id == email_source_id).Reset();
        }

        /// <summary>The field names of the item and of every item upstream of it, one list per item.</summary>
        [OperationContract]
        public List<Settings.FieldNameList> GetFieldNamesGeneratedByPreviousItems(int id)
        {
            return Settings.GetFieldNamesThatAnActionExpects(Settings.GetItemFromId(id));
        }

        [OperationContract]
        public EmailSource.EmailSourceFeatureSet GetSourceSupportedFeatures(int email_source_id)
        {
            return Settings.email_sources.First(source => source.id == email_source_id).GetSupportedFeatures();
        }

        /// <summary>
        /// Makes a change under mutex_operation_in_progress, asks for a save and sends an
        /// item_status_changed event, with its status, for each item that the change returns.
        /// </summary>
        List<ulong> ChangeSettings(Func<IEnumerable<Item>> change)
        {
            lock (mutex_operation_in_progress)
            {
                var changed_items = change().ToList();
                settings_not_saved_flag.Set();
                return changed_items.Select(item => OutputHandler.SendEvent(new Event
                {
                    ep_item_id = item.id,
                    event_type = EventType.item_status_changed,
                    event_extra_info = item.GetStatus()
                })).ToList();
            }
        }

        static ListType ListTypeOf(Item item)
        {
            if (item is EmailSource) return ListType.sources;
            if (item is EmailFilter) return ListType.filters;
            if (item is Parser) return ListType.parsers;
            if (item is Field) return ListType.fields;
            return ListType.actions;
        }

        static List<Item> GetFlatList(ListType list_type)
        {
            switch (list_type)
            {
                case ListType.sources: return Settings.email_sources.Cast<Item>().ToList();
                case ListType.filters: return Settings.email_sources.SelectMany(source => source.email_filters).Cast<Item>().ToList();
                case ListType.parsers: return Settings.parsers.Cast<Item>().ToList();
                case ListType.fields: return Settings.parsers.SelectMany(parser => parser.fields).Cast<Item>().ToList();
                default: return Settings.actions.Cast<Item>().ToList();
            }
        }

        /// <summary>
        /// Puts the flat list in place. Filters go to the source they filter and fields to the parser
        /// they belong to, so a source or parser sent by the UI, which has no such lists, keeps the
        /// ones of its id. A new or replaced source takes over the queue and state of the one it
        /// replaces and is reset, as a source is when the settings are loaded again.
        /// </summary>
        static void SetFlatList(ListType list_type, List<Item> list)
        {
            var filters = list_type == ListType.filters ? list.Cast<EmailFilter>().ToList() : Settings.email_sources.SelectMany(source => source.email_filters).ToList();
            var fields = list_type == ListType.fields ? list.Cast<Field>().ToList() : Settings.parsers.SelectMany(parser => parser.fields).ToList();
            var sources = list_type == ListType.sources ? list.Cast<EmailSource>().ToList() : Settings.email_sources;
            var parsers = list_type == ListType.parsers ? list.Cast<Parser>().ToList() : Settings.parsers;
            foreach (EmailSource source in sources)
                source.email_filters = filters.Where(filter => filter.filters_email_from_the_email_source_id == source.id).ToList();
            foreach (Parser parser in parsers)
                parser.fields = fields.Where(field => field.belongs_to_the_parser_id == parser.id).ToList();
            if (list_type == ListType.actions) Settings.actions = list.Cast<Action>().ToList();
            StartNewSources(Settings.email_sources, sources);
            Settings.email_sources = sources;
            Settings.parsers = parsers;
        }

        static void StartNewSources(List<EmailSource> old_sources, List<EmailSource> new_sources)
        {
            foreach (EmailSource source in new_sources.Where(source => !old_sources.Contains(source)))
            {
                EmailSource old_source = old_sources.FirstOrDefault(old => old.id == source.id);
                if (old_source != null) source.TakeOtherEmailSourceSettings(old_source);
                source.Reset();
            }
        }
    }
}
