/*
 * Abstract base for the configurable email sources, filters, parsers, fields and actions,
 * serialized by data contract. Subclasses supply null repair, cache and per-email state clearing,
 * and their related items; a status change is published as an item_status_changed event through
 * Static.OutputHandler.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using EmailParserBackend.EmailSources;
using EmailParserBackend.Parsers;
using EmailParserBackend.Actions;

namespace EmailParserBackend
{
  /// <summary>
  /// Lets the data contract serializer accept these subclasses wherever an Item is declared.
  /// </summary>
  [KnownType(typeof(Parser))]
  [KnownType(typeof(Field))]
  [KnownType(typeof(EmailSource))]
  [KnownType(typeof(EmailFilter))]
  [KnownType(typeof(Action))]
  [DataContract]
  public abstract class Item
  {
    protected Item()
    {
    }

    [DataMember]
    public bool enabled { get; set; } = true;

    [DataMember]
    public string name { get; set; } = "";

    [IgnoreDataMember]
    [XmlIgnore]
    protected string status = "";

    [DataMember]
    public int id { get; set; }

    [DataMember]
    public int group_number { get; set; }

    protected abstract void CheckAndFixNullProperties();

    public abstract void ClearCachedProperties();

    public abstract void ClearStateBetweenEmails();

    public abstract List<Item> GetDirectDescendants();
    public abstract List<Item> GetDirectAscendants();


    protected void ThrowExceptionIfThisItemIsNotAuthorizedToRun()
    {
    }

    [OnDeserialized]
    void OnDeserialized(StreamingContext ctx)
    {
      // Data contract deserialization runs no constructor or field initializer, so subclasses
      // replace null members here; any exception is swallowed.
      try
      {
        CheckAndFixNullProperties();
      }
      catch { }
    }

    public string GetItemName()
    {
      try
      {
        // A name of only spaces counts as empty, so an unnamed Parser gives "Parser"; a null name
        // throws in Trim and gives "Item".
        if (name.Trim().Length > 0) return name;
        switch (this)
        {
          case EmailSource _: return "Email Source";
          case EmailFilter _: return "Email Filter";
          case Parser _: return "Parser";
          case Field _: return "Field";
          case Action _: return "Action";
          default: return "Item";
        }
      }
      catch
      {
        return "Item";
      }
    }

    public string GetStatus()
    {
      if (status != null) return status;
      return "";
    }

    protected void SetStatus(string value)
    {
      try
      {
        // An event is sent only when the text actually changes, so setting the same status twice
        // sends one event.
        if (!string.Equals(status, value))
        {
          status = value;
          var event_id = Static.OutputHandler.SendEvent(
            new Service.Event
            {
              event_type = Service.EventType.item_status_changed,
              ep_item_id = id,
              event_extra_info = value
            });
        }
      }
      catch { }
    }

  }

}
