/*
 * The sources whose filters, and the parsers whose fields, the left panel shows folded away;
 * kept in the user's settings (CollapsedItemIds) so the choice outlives the session.
 */
using System.Linq;

namespace EmailParserUI.InternalServices
{
    public static class CollapsedFiltersAndFieldsLists
    {
        public static bool IsCollapsedItem(int item_id)
        {
            return (Properties.Settings.Default.CollapsedItemIds ?? new int[0]).Contains(item_id);
        }

        public static void SetCollapsed(int item_id, bool is_collapsed)
        {
            var ids = (Properties.Settings.Default.CollapsedItemIds ?? new int[0]).Where(id => id != item_id).ToList();
            if (is_collapsed) ids.Add(item_id);
            Properties.Settings.Default.CollapsedItemIds = ids.ToArray();
            Properties.Settings.Default.Save();
        }
    }
}
