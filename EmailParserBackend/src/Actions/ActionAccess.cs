/*
 * Implements an action that does nothing for each email: its run step always reports success, it
 * adds no fields, and its null-fix, cache-clearing and between-email hooks have empty bodies.
 */
using EmailParserBackend.Static;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace EmailParserBackend.Actions
{
    [Serializable]
    [DataContractAttribute]
    public class ActionAccess : Action
    {
        protected override bool RunSpecific()
        {
            return true;
        }
        
        public override List<String> ActionGetAddedFields()
        {
            List<String> fields = new List<string>();

            return fields;
        }
        protected override void CheckAndFixNullPropertiesSpecific() 
        {
        }
        
        public override void ClearCachedPropertiesSpecific()
        {
        }

        public override void ClearStateBetweenEmailsSpecific()
        {
        }

    }

}
