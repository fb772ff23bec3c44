/*
 * One connection drawn in the left panel: from the item whose emails or output another item takes
 * (origin) to that item (destination), with the groups of both ends. A default email field, not
 * an item, is the origin of a BetweenDefaultFieldAndNormalField link. The two UnusedLinkPoint
 * types are stubs: an item that nothing takes from, or an item that takes from nothing.
 */
namespace EmailParserUI.InternalServices
{
    public enum LinkType
    {
        BetweenSourceAndParser,
        BetweenSourceAndAction,
        BetweenFilterAndParser,
        BetweenFilterAndAction,
        BetweenFilters,
        BetweenParserAndAction,
        BetweenActions,
        BetweenNormalFields,
        BetweenDefaultFieldAndNormalField,
        UnusedLinkPointIncomingArrow,
        UnusedLinkPointOutgoingArrow,
    }

    public class DefaultField
    {
        public string name;
    }

    public class LinkBetweenItems
    {
        public int origin_id, destination_id;
        public LinkType link_type;
        public int origin_item_group, destination_item_group;
        public DefaultField origin_default_field;

        public bool IsOfUnusedLinkPoints()
        {
            return link_type == LinkType.UnusedLinkPointIncomingArrow || link_type == LinkType.UnusedLinkPointOutgoingArrow;
        }

        public bool GoesAcrossGroups()
        {
            return origin_item_group != destination_item_group;
        }
    }
}
