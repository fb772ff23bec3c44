/*
 * A join point with no work of its own: RunSpecific always succeeds, and Action.RunChildActions
 * runs it after each listed action in run_after_these_items that runs, so it may run several times
 * per email. Each run then passes to the actions linked after it. GetDirectAscendants returns the
 * listed items that still exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using EmailParserBackend.Static;

namespace EmailParserBackend.Actions
{
    /// <summary>
    /// A join: it runs after each of the items it lists (Action.RunChildActions) and hands on to the
    /// actions linked to it.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ActionHub : Action
    {
        [DataMember]
        public List<int> run_after_these_items { get; set; } = new List<int>();

        protected override void CheckAndFixNullPropertiesSpecific()
        {
            if (this.run_after_these_items == null) this.run_after_these_items = new List<int>();
        }

        protected override bool RunSpecific()
        {
            return true;
        }

        public override List<Item> GetDirectAscendants()
        {
            return run_after_these_items.Select(item_id => Settings.GetItemFromId(item_id)).Where(item => item != null).ToList();
        }

        public override List<String> ActionGetAddedFields()
        {
            return new List<String>();
        }

        public override void ClearCachedPropertiesSpecific()
        {
        }

        public override void ClearStateBetweenEmailsSpecific()
        {
        }
    }
}
