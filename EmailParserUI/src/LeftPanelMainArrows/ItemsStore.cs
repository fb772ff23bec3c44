/*
 * The UI's copy of the backend's sources, filters, parsers, fields, actions and groups. Panels
 * change these collections and the items in them on the UI thread; every change is sent to the
 * backend through the Service's item and group operations, in the order it was made. Changes are
 * gathered for a short while: then the gathered list, each change paired with the collection or
 * item it came from, is announced through SourcesFiltersParsersFieldsOrActionsListHaveChanged,
 * and the operations run on a background task, each success announced through SavedItemOrList.
 * LoadFromBackend replaces the whole copy with the backend's lists without sending anything back.
 */
using EmailParserUI.ApiClient;
using EmailParserUI.ApiClient.Model;
using EmailParserUI.ApiClient.Model.Fields;
using EmailParserUI.ApiClient.Model.Filters;
using EmailParserUI.ApiClient.Model.Parsers;
using EmailParserUI.ApiClient.Model.Sources;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Action = EmailParserUI.ApiClient.Model.Actions.Action;

namespace EmailParserUI.LeftPanelMainArrows
{
    public static class ItemsStore
    {
        public static ObservableCollection<Source> sources = new ObservableCollection<Source>();
        public static ObservableCollection<Filter> filters = new ObservableCollection<Filter>();
        public static ObservableCollection<Parser> parsers = new ObservableCollection<Parser>();
        public static ObservableCollection<Field> fields = new ObservableCollection<Field>();
        public static ObservableCollection<Action> actions = new ObservableCollection<Action>();
        public static ObservableCollection<ItemGroup> groups = new ObservableCollection<ItemGroup>();

        /// <summary>
        /// Every item of the five lists by id, rebuilt after each change of a list or of an id.
        /// </summary>
        public static Dictionary<int, Item> dict_item_by_id = new Dictionary<int, Item>();

        /// <summary>
        /// The ids of the items of each group; every group has an entry, an empty group an empty
        /// list.
        /// </summary>
        public static Dictionary<int, List<int>> dict_items_ids_by_group_number = new Dictionary<int, List<int>>();

        public static event EventHandler<List<(object sender, EventArgs e)>> SourcesFiltersParsersFieldsOrActionsListHaveChanged;

        /// <summary>
        /// Raised on the UI thread after each operation the backend accepted, with the item it
        /// saved, or with the list when the operation saved a list change.
        /// </summary>
        public static event EventHandler<object> SavedItemOrList;

        private static readonly DispatcherTimer timer_gather_changes;
        private static readonly List<(object sender, EventArgs e)> gathered_changes = new List<(object sender, EventArgs e)>();
        private static readonly List<Item> changed_items = new List<Item>();
        private static readonly List<(Func<ServiceClient, object> operation, object saved)> operations_to_send = new List<(Func<ServiceClient, object> operation, object saved)>();
        private static readonly List<INotifyPropertyChanged> watched_objects = new List<INotifyPropertyChanged>();
        private static readonly List<(INotifyCollectionChanged collection, NotifyCollectionChangedEventHandler handler)> watched_collections = new List<(INotifyCollectionChanged collection, NotifyCollectionChangedEventHandler handler)>();
        private static Task sending = Task.FromResult(0);
        private static int batches_being_sent;
        private static bool is_loading;

        static ItemsStore()
        {
            timer_gather_changes = new DispatcherTimer(DispatcherPriority.Normal, Application.Current.Dispatcher)
            {
                Interval = TimeSpan.FromMilliseconds(300)
            };
            timer_gather_changes.Tick += Timer_gather_changes_Tick;

            Watch(sources, ListType.sources);
            Watch(filters, ListType.filters);
            Watch(parsers, ListType.parsers);
            Watch(fields, ListType.fields);
            Watch(actions, ListType.actions);
            groups.CollectionChanged += (s, e) => GroupsChanged();
        }

        private static void Watch<T>(ObservableCollection<T> list, ListType list_type) where T : Item
        {
            list.CollectionChanged += (s, e) => List_CollectionChanged(list, list_type, e);
        }

        public static string GetItemName(Item item)
        {
            if (item == null) return "";
            if (item.name != null && item.name.Trim().Length > 0) return item.name;
            switch (item)
            {
                case Source _: return "Email Source";
                case Filter _: return "Email Filter";
                case Parser _: return "Parser";
                case Field _: return "Field";
                case Action _: return "Action";
                default: return "Item";
            }
        }

        public static string GetGroupName(int group_number)
        {
            return groups.FirstOrDefault(g => g.number == group_number)?.name ?? "";
        }

        public static Item GetItemLocal(int id)
        {
            return dict_item_by_id.TryGetValue(id, out Item item) ? item : null;
        }

        /// <summary>
        /// Removes the group together with every item that belongs to it.
        /// </summary>
        public static void DeleteGroup(ItemGroup group)
        {
            RemoveGroupItems(actions, group.number);
            RemoveGroupItems(fields, group.number);
            RemoveGroupItems(parsers, group.number);
            RemoveGroupItems(filters, group.number);
            RemoveGroupItems(sources, group.number);
            groups.Remove(group);
        }

        private static void RemoveGroupItems<T>(ObservableCollection<T> list, int group_number) where T : Item
        {
            foreach (T item in list.Where(i => i.group_number == group_number).ToList())
            {
                list.Remove(item);
            }
        }

        public static bool IsTherePendingChangesToBeUploadedToTheBackend()
        {
            return timer_gather_changes.IsEnabled || changed_items.Count > 0 || operations_to_send.Count > 0 || batches_being_sent > 0;
        }

        /// <summary>
        /// Reads the groups and the five lists from the backend on the calling thread and puts
        /// them in place on the UI thread. Changes not yet sent are dropped: the backend's copy
        /// wins.
        /// </summary>
        public static void LoadFromBackend()
        {
            ServiceClient client = Proxy.client;
            var loaded_groups = client.GetGroupsList();
            var loaded_lists = Enum.GetValues(typeof(ListType)).Cast<ListType>().ToDictionary(t => t, t => client.GetList(t));

            Application.Current.Dispatcher.Invoke(() =>
            {
                is_loading = true;
                try
                {
                    timer_gather_changes.Stop();
                    changed_items.Clear();
                    operations_to_send.Clear();

                    Fill(groups, loaded_groups);
                    Fill(sources, loaded_lists[ListType.sources].Cast<Source>());
                    Fill(filters, loaded_lists[ListType.filters].Cast<Filter>());
                    Fill(parsers, loaded_lists[ListType.parsers].Cast<Parser>());
                    Fill(fields, loaded_lists[ListType.fields].Cast<Field>());
                    Fill(actions, loaded_lists[ListType.actions].Cast<Action>());
                }
                finally
                {
                    is_loading = false;
                }
            });
        }

        private static void Fill<T>(ObservableCollection<T> list, IEnumerable<T> items)
        {
            list.Clear();
            foreach (T item in items)
            {
                list.Add(item);
            }
        }

        private static void List_CollectionChanged(IList list, ListType list_type, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                RebuildIndexes();
                Gather(list, e);
                if (is_loading) return;

                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        {
                            var new_items = Copy(e.NewItems);
                            int position = e.NewStartingIndex;
                            Send(c => c.AddItems(list_type, new_items, position), list);
                            break;
                        }
                    case NotifyCollectionChangedAction.Remove:
                        {
                            var ids = new ObservableCollection<int>(e.OldItems.Cast<Item>().Select(i => i.id));
                            Send(c => c.DeleteItems(ids), list);
                            break;
                        }
                    case NotifyCollectionChangedAction.Replace:
                        {
                            var new_items = Copy(e.NewItems);
                            Send(c => c.ReplaceItems(new_items), e.NewItems.Count == 1 ? e.NewItems[0] : list);
                            break;
                        }
                    case NotifyCollectionChangedAction.Move:
                        {
                            var indexes = new ObservableCollection<int> { e.OldStartingIndex };
                            int new_index = e.NewStartingIndex;
                            Send(c => c.MoveItems2(list_type, indexes, new_index), list);
                            break;
                        }
                    case NotifyCollectionChangedAction.Reset:
                        {
                            var all_items = Copy(list);
                            Send(c => c.SetList(list_type, all_items), list);
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                DebugModeHelper.ShowDebugMessage("ItemsStore: " + ex.Message);
            }
        }

        private static void GroupsChanged()
        {
            RebuildIndexes();
            if (is_loading) return;

            var groups_copy = new ObservableCollection<ItemGroup>(groups.Select(g => new ItemGroup { name = g.name, number = g.number }));
            Send(c => c.SetGroupList(groups_copy), groups);
        }

        private static void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is ItemGroup)
            {
                GroupsChanged();
                return;
            }

            // The id, the group or a list inside the item may be what changed.
            RebuildIndexes();
            Gather(sender, e);
            if (!is_loading && !changed_items.Contains(sender as Item))
            {
                changed_items.Add(sender as Item);
            }
        }

        /// <summary>
        /// Rebuilds both dictionaries and listens to exactly the items and groups now held, and
        /// to the lists inside the items (an id added to a filter's ids_of_additional_filters
        /// changes the filter as a property does).
        /// </summary>
        private static void RebuildIndexes()
        {
            foreach (var o in watched_objects)
            {
                o.PropertyChanged -= Item_PropertyChanged;
            }
            watched_objects.Clear();
            foreach (var (collection, handler) in watched_collections)
            {
                collection.CollectionChanged -= handler;
            }
            watched_collections.Clear();

            dict_item_by_id.Clear();
            dict_items_ids_by_group_number.Clear();
            foreach (ItemGroup group in groups)
            {
                dict_items_ids_by_group_number[group.number] = new List<int>();
                watched_objects.Add(group);
            }

            foreach (Item item in sources.Cast<Item>().Concat(filters).Concat(parsers).Concat(fields).Concat(actions))
            {
                dict_item_by_id[item.id] = item;
                if (!dict_items_ids_by_group_number.ContainsKey(item.group_number))
                {
                    dict_items_ids_by_group_number[item.group_number] = new List<int>();
                }
                dict_items_ids_by_group_number[item.group_number].Add(item.id);
                watched_objects.Add(item);

                foreach (var property in item.GetType().GetProperties())
                {
                    if (property.GetIndexParameters().Length == 0 && property.GetValue(item) is INotifyCollectionChanged collection)
                    {
                        NotifyCollectionChangedEventHandler handler = (s, e) => Item_PropertyChanged(item, new PropertyChangedEventArgs(property.Name));
                        collection.CollectionChanged += handler;
                        watched_collections.Add((collection, handler));
                    }
                }
            }

            foreach (var o in watched_objects)
            {
                o.PropertyChanged += Item_PropertyChanged;
            }
        }

        private static void Gather(object sender, EventArgs e)
        {
            gathered_changes.Add((sender, e));
            timer_gather_changes.Stop();
            timer_gather_changes.Start();
        }

        private static void Send(Func<ServiceClient, object> operation, object saved)
        {
            operations_to_send.Add((operation, saved));
            timer_gather_changes.Stop();
            timer_gather_changes.Start();
        }

        /// <summary>
        /// Copies through the data contract serializer, so what is sent is the state at the time
        /// of the change and later edits on the UI thread don't race the background sending.
        /// </summary>
        private static ObservableCollection<Item> Copy(IEnumerable items)
        {
            var serializer = new DataContractSerializer(typeof(Item));
            var copies = new ObservableCollection<Item>();
            foreach (Item item in items)
            {
                using (var stream = new MemoryStream())
                {
                    serializer.WriteObject(stream, item);
                    stream.Position = 0;
                    copies.Add((Item)serializer.ReadObject(stream));
                }
            }
            return copies;
        }

        private static void Timer_gather_changes_Tick(object sender, EventArgs e)
        {
            timer_gather_changes.Stop();

            // An item edited and then removed in the same while is not saved again.
            foreach (Item item in changed_items.Where(i => GetItemLocal(i.id) == i))
            {
                try
                {
                    var item_copy = Copy(new[] { item });
                    operations_to_send.Add((c => c.ReplaceItems(item_copy), item));
                }
                catch (Exception ex)
                {
                    DebugModeHelper.ShowDebugMessage("ItemsStore: " + ex.Message);
                }
            }
            changed_items.Clear();

            var batch = operations_to_send.ToList();
            operations_to_send.Clear();
            if (batch.Count > 0)
            {
                Interlocked.Increment(ref batches_being_sent);
                Dispatcher dispatcher = Application.Current.Dispatcher;
                sending = sending.ContinueWith(t =>
                {
                    foreach (var (operation, saved) in batch)
                    {
                        try
                        {
                            operation(Proxy.client);
                            dispatcher.InvokeAsync(() => SavedItemOrList?.Invoke(null, saved));
                        }
                        catch (Exception ex)
                        {
                            dispatcher.InvokeAsync(() => DebugModeHelper.ShowDebugMessage("Saving to the backend failed: " + ex.Message));
                        }
                    }
                    Interlocked.Decrement(ref batches_being_sent);
                }, TaskScheduler.Default);
            }

            var changes = gathered_changes.ToList();
            gathered_changes.Clear();
            if (changes.Count > 0)
            {
                SourcesFiltersParsersFieldsOrActionsListHaveChanged?.Invoke(timer_gather_changes, changes);
            }
        }
    }
}
