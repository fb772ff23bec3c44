/*
 * Keeps a bounded, locked list of items, each tagged with a sequential id, so callers can ask for
 * items newer than the last id they saw. AddItem numbers items upward from one and drops the
 * oldest item once the count exceeds max_allowed_items. GetItemsFrom binary-searches the ids,
 * which stay in ascending order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EmailParserBackend {
	#region output list implementation
	public class OutputList<T>
	{
		private List<Tuple<UInt64,T>> list;
		private int max_allowed_items;

		private Object mutex;

		public OutputList(int max_allowed_items)
		{
			list = new List<Tuple<ulong, T>>();
			mutex = new Object();
			this.max_allowed_items = max_allowed_items;
		}

		public UInt64 GetLastHistoryId()
		{
			lock(mutex) {
				if(list.Count() > 0)
					return list.Last().Item1;
				// An empty list gives 0, which is never an item id, so passing it to GetItemsFrom
				// returns everything.
				return 0;
			}
		}

		public IEnumerable<Tuple<UInt64, T>> GetItemsFrom(UInt64 history_id)
		{
			lock(mutex) {
				try {
					int left = 0;
					int right = list.Count - 1;

					int start_idx = 0;
					while(left <= right) {
						int middle = (left+right)/2;
						if(history_id == list[middle].Item1) {
							start_idx = middle+1;
							break;
						} else if(history_id < list[middle].Item1) {
							right = middle-1;
							// Example: with ids 5,6,7, a history_id of 4 drives right to -1, so
							// all items are returned; a history_id of 9 leaves start_idx at 3,
							// past the end, so none are.
							start_idx = right;
						} else {
							left = middle+1;
							start_idx = left;
						}
					}
					
					if(start_idx < 0) {
						return new List<Tuple<ulong, T>>(list);
					} else if(start_idx > list.Count - 1) {
						return new List<Tuple<ulong, T>>(); // empty
					} else {
						return list.GetRange(start_idx, list.Count-start_idx);
					}
				} catch {
					return new List<Tuple<ulong, T>>();
				}
				
			}
		}

		public UInt64 AddItem(T item)
		{
			lock(mutex) {
				UInt64 item_id;
				if(list.Count == 0) {
					item_id = 1;
				} else {
					item_id = list.Last().Item1 + 1;
				}

				list.Add(new Tuple<ulong, T>(item_id, item));

				if(list.Count > max_allowed_items)
					list.RemoveAt(0);

				return item_id;
			}
		}
	}
	#endregion output list implementation
}
