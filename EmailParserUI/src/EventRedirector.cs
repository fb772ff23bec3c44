/*
 * Routes backend service events to handlers kept in one static list of (item id, handler) pairs,
 * where -1 stands for all items. Subscribing skips a pair that already exists, and unsubscribing
 * drops every pair of a handler. FeedWithEvent calls the event's own item subscribers first and
 * then the all-items ones, so a handler subscribed both ways is called twice.
 */
using EmailParserUI.Backend;

using System;
using System.Collections.Generic;
using System.Linq;

namespace EmailParserUI
{
	public static class EventRedirector
	{
		public delegate void BackendEventReceivedHandler(ServiceEvent e);

		private static List<System.Tuple<int, BackendEventReceivedHandler>> all_subscriptions = new List<Tuple<int, BackendEventReceivedHandler>>();

		public static void SubscribeToEventForThisEPItem(BackendEventReceivedHandler event_handler, int item_id)
		{
			if (!(all_subscriptions.Exists((x) =>(x.Item1 == item_id && x.Item2 == event_handler) )))
			{
				all_subscriptions.Add(new Tuple<int, BackendEventReceivedHandler>(item_id, event_handler));
			}
		}

		public static void SubscribeToEventsForAllItems(BackendEventReceivedHandler event_handler)
		{
			if (!(all_subscriptions.Exists((x) => (x.Item1 == -1 && x.Item2 == event_handler))))
			{
				all_subscriptions.Add(new Tuple<int, BackendEventReceivedHandler>(-1, event_handler));
			}
		}

		public static void UnsubscribeFromEPEvents(BackendEventReceivedHandler event_handler)
		{
			var removed_count = all_subscriptions.RemoveAll(x => x.Item2 == event_handler);
		}

		/// <summary>
		/// The matching handlers are copied with ToList before any is called, so a handler may
		/// subscribe or unsubscribe during delivery without disturbing the loop.
		/// </summary>
		public static void FeedWithEvent(ServiceEvent new_event)
		{
			// First deliver the event to the client specific subscribers.
			foreach (var event_handler in all_subscriptions.Where(x => x.Item1 == new_event.ep_item_id).Select(x => x.Item2).ToList())
			{
				// A handler that throws is silenced so the remaining handlers still receive the
				// event.
				try
				{
					if (!(event_handler is null)) { event_handler(new_event); }
				}
				catch { }
			}

			// Now deliver the event to all subscribers.
			foreach (var event_handler in all_subscriptions.Where(x => x.Item1 == -1).Select(x => x.Item2).ToList())
			{
				try
				{
					if (!(event_handler is null)) { event_handler(new_event); }
				}
				catch { }
			}
			return;
		}
	}
}
