// Stand-in for the Exchange Web Services client: views, property sets, schemas and search filters
// (see ExchangeService.cs).
using System;
using System.Collections.Generic;

namespace Microsoft.Exchange.WebServices.Data
{
    public class PropertyDefinitionBase { }

    public class PropertyDefinition : PropertyDefinitionBase { }

    public class ExtendedPropertyDefinition : PropertyDefinitionBase
    {
        public int Tag { get; }
        public MapiPropertyType MapiType { get; }
        public ExtendedPropertyDefinition(int tag, MapiPropertyType type) { Tag = tag; MapiType = type; }
    }

    public static class ItemSchema
    {
        public static readonly PropertyDefinition Id = new PropertyDefinition();
        public static readonly PropertyDefinition MimeContent = new PropertyDefinition();
        public static readonly PropertyDefinition Subject = new PropertyDefinition();
        public static readonly PropertyDefinition DateTimeReceived = new PropertyDefinition();
        public static readonly PropertyDefinition DateTimeSent = new PropertyDefinition();
    }

    public static class EmailMessageSchema
    {
        public static readonly PropertyDefinition From = new PropertyDefinition();
        public static readonly PropertyDefinition IsRead = new PropertyDefinition();
    }

    public static class FolderSchema
    {
        public static readonly PropertyDefinition DisplayName = new PropertyDefinition();
        public static readonly PropertyDefinition TotalCount = new PropertyDefinition();
    }

    public class PropertySet : List<PropertyDefinitionBase>
    {
        public static PropertySet IdOnly => new PropertySet(BasePropertySet.IdOnly);
        /// <summary>
        /// Both the parameterless constructor and the one that takes properties start from
        /// FirstClassProperties here. In Exchange Web Services both start from IdOnly.
        /// </summary>
        public BasePropertySet BasePropertySet { get; } = BasePropertySet.FirstClassProperties;
        public PropertySet() { }
        public PropertySet(BasePropertySet base_set) { BasePropertySet = base_set; }
        public PropertySet(params PropertyDefinitionBase[] properties) : base(properties) { }
    }

    public class OrderByCollection : List<Tuple<PropertyDefinitionBase, SortDirection>>
    {
        public void Add(PropertyDefinitionBase property, SortDirection direction) => Add(Tuple.Create(property, direction));
    }

    public class ItemView
    {
        public int PageSize { get; }
        public int Offset { get; }
        public PropertySet PropertySet { get; set; }
        public OrderByCollection OrderBy { get; } = new OrderByCollection();
        public ItemTraversal Traversal { get; set; }
        public ItemView(int page_size) : this(page_size, 0) { }
        public ItemView(int page_size, int offset) { PageSize = page_size; Offset = offset; }
    }

    public class FolderView
    {
        public int PageSize { get; }
        public PropertySet PropertySet { get; set; }
        public FolderTraversal Traversal { get; set; }
        public FolderView(int page_size) { PageSize = page_size; }
    }

    public abstract class SearchFilter
    {
        internal abstract bool Matches(string value);

        public class IsEqualTo : SearchFilter
        {
            readonly string value;
            /// <summary>
            /// The property argument is ignored in this stub, and a filter only compares a value's
            /// string form through Matches. In Exchange Web Services the filter tests the named
            /// property on the server.
            /// </summary>
            public IsEqualTo(PropertyDefinitionBase property, object value) { this.value = value?.ToString(); }
            internal override bool Matches(string candidate) => candidate == value;
        }
    }
}
