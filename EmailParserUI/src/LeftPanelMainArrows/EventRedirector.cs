/*
 * Keeps one shared static list of handlers, each tagged with an item id and an optional event
 * type, and passes every incoming backend event to the handlers whose tags match. The subscribe
 * methods add tagged entries and skip duplicates. Unsubscribing drops every entry for a handler.
 * FeedWithEvent walks the list in three passes, so the calling order is item subscribers, then
 * global ones, then type subscribers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using EmailParserUI.ApiClient.Model;

namespace EmailParserUI.LeftPanelMainArrows
{
    /// <summary>
    /// Each entry is one of three kinds: a real item id with no type, -1 with no type for
    /// everything, or -1 with a type for that type from any item; -1 is the marker for all items.
    /// </summary>
    public static class EventRedirector
    {
        public delegate void BackendEventReceivedHandler(Event e);
        //                                       ep item id,   event type                event handler
        private static List<Tuple<int,EventType?,BackendEventReceivedHandler>> list_of_handlers = new List<Tuple<int,EventType?,BackendEventReceivedHandler>>();

        /// <summary>
        /// Subscribe to events from the backend
        /// </summary>
        /// <param name="event_handler">Delegate to call when EP generates an event</param>
        /// <param name="item_id">EP item ID (ep_item_id)</param>
        public static void SubscribeToEventForThisEPItem(BackendEventReceivedHandler event_handler, int item_id)
        {
            // Duplicates are judged by item id and handler only, so one handler can hold entries
            // for several items but only one entry per item.
            if(!list_of_handlers.Exists((e)=>e.Item1==item_id && e.Item3==event_handler))
            {
                list_of_handlers.Add(new Tuple<int, EventType?, BackendEventReceivedHandler>(item_id, null/*subscribe to all event types*/, event_handler));
            }
        }

        /// <summary>
        /// Subscribe to events from the backend
        /// Subscribes to all events for all EPs
        /// </summary>
        /// <param name="event_handler">Delegate to call when EP generates an event</param>
        public static void SubscribeToEventsForAllItems(BackendEventReceivedHandler event_handler)
        {
            // Only an existing everything entry for this handler blocks the add; entries made by
            // SubscribeToEventsOfType do not.
            if (!list_of_handlers.Exists((e) => e.Item1 == -1 && !e.Item2.HasValue && e.Item3 == event_handler))
            {
                list_of_handlers.Add(new Tuple<int, EventType?, BackendEventReceivedHandler>(-1 /*all items*/, null/*all event types*/, event_handler));
            }
        }

        /// <summary>
        /// Subscribe to events from the backend
        /// </summary>
        /// <param name="event_handler">Delegate to call when EP generates an event</param>
        /// <param name="event_type">Subscribes to the specified type of event from all EPs that support them.</param>
        public static void SubscribeToEventsOfType(BackendEventReceivedHandler event_handler, EventType event_type)
        {
            // The same handler with different types gets separate entries, one per type.
            if (!list_of_handlers.Exists((e) => e.Item2==event_type && e.Item3 == event_handler))
            {
                list_of_handlers.Add(new Tuple<int, EventType?, BackendEventReceivedHandler>(-1, event_type, event_handler));
            }
        }

        /// <summary>
        /// Unsubscribe from all events from EPs
        /// </summary>
        /// <param name="event_handler">Delegate which should not be called after the events</param>
        public static void UnsubscribeFromEPEvents(BackendEventReceivedHandler event_handler)
        {
            // Removes every entry of the handler, whatever its item or type.
            int removed_count = list_of_handlers.RemoveAll((e) => e.Item3 == event_handler);
        }

        /// <summary>
        /// Forwards events to subscribers, should only be called by APIMessageRouter
        /// </summary>
        /// <param name="new_event"></param>
        public static void FeedWithEvent(Event new_event)
        {
            // Pass one covers entries for the event's own item; for example, an event with
            // ep_item_id 7 reaches handlers subscribed to item 7.
            foreach(var it in list_of_handlers.Where((e)=>!e.Item2.HasValue && e.Item1==new_event.ep_item_id).Select((e)=>e.Item3).ToList())
            {
                try
                {
                    it?.Invoke(new_event);
                }
                catch { }
            }

            // Pass two covers handlers subscribed to everything.
            foreach (var it in list_of_handlers.Where((e) => e.Item1 == -1 && !e.Item2.HasValue).Select((e) => e.Item3).ToList())
            {
                try
                {
                    it?.Invoke(new_event);
                }
                catch { }
            }
            // Pass three covers entries whose type equals the event's type, from any item; a
            // handler that matches more than one pass is called once per matching entry.
            foreach (var it in list_of_handlers.Where((e) => e.Item2 == new_event.event_type).Select((e) => e.Item3).ToList())
            {
                try
                {
                    it?.Invoke(new_event);
                }
                catch { }
            }            
        }
    }
}
