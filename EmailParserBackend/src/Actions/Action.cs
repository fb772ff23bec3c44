/*
 * Defines the abstract base class of the actions: Run checks that the action is enabled and that
 * an email is being processed, calls the subclass's RunSpecific, turns any exception into a logged
 * failure and then calls RunChildActions. Children are found by scanning Settings.actions for
 * actions whose apply_to_output_from_id points to this id and for hubs that list it. Each child's
 * run_condition decides whether this action's result lets it run. A child's Run runs its own
 * children in turn, so the chain is walked depth first. Subclasses share
 * ReplacePlaceHoldersWithFieldValues to fill [#field#] placeholders from the email's fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Xml.Serialization;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;

using p=EmailParserBackend.Static;
using EmailParserBackend.Static;
using System.Text.RegularExpressions;

namespace EmailParserBackend.Actions
{
    // Both attribute lists name the concrete action types so that DataContractSerializer and
    // XmlSerializer can read and write them through a member typed as Action. A new action type
    // has to be added to both lists, or those serializers reject it.
    [DataContractAttribute]
    [KnownType(typeof(ActionAccess))]
    [KnownType(typeof(ActionAttachmentSaver))]
    [KnownType(typeof(ActionBifurcator))]
    [KnownType(typeof(ActionCSV))]
    [KnownType(typeof(ActionEmailDeleter))]
    [KnownType(typeof(ActionEmailForward))]
    [KnownType(typeof(ActionEmailSaver))]
    [KnownType(typeof(ActionEmpty))]
    [KnownType(typeof(ActionExcel))]
    [KnownType(typeof(ActionExcelRead))]
    [KnownType(typeof(ActionExcelDelete))]
    [KnownType(typeof(ActionExcelUpdate))]
    [KnownType(typeof(ActionExcelFind))]
    [KnownType(typeof(ActionExcelOnline))]
    [KnownType(typeof(ActionHttpRequest))]
    [KnownType(typeof(ActionIFTTT))]
    [KnownType(typeof(ActionInsertToGoogleSheet))]
    [KnownType(typeof(ActionMoveEmail))]
    [KnownType(typeof(ActionMsSQL))]
    [KnownType(typeof(ActionMySQL))]
    [KnownType(typeof(ActionODBC))]
    [KnownType(typeof(ActionParseField))]
    [KnownType(typeof(ActionPowerShell))]
    [KnownType(typeof(ActionRepeat))]
    [KnownType(typeof(ActionRunExternalProgram))]
    [KnownType(typeof(ActionRunShellCommand))]
    [KnownType(typeof(ActionScript))]
    [KnownType(typeof(ActionSendEmail))]
    [KnownType(typeof(ActionStaticFields))]
    [KnownType(typeof(ActionSQLAccess))]
    [KnownType(typeof(ActionHub))]
    [KnownType(typeof(ActionTXT))]
    [KnownType(typeof(ActionZapier))]

    [XmlInclude(typeof(ActionAccess))]
    [XmlInclude(typeof(ActionAttachmentSaver))]
    [XmlInclude(typeof(ActionBifurcator))]
    [XmlInclude(typeof(ActionCSV))]
    [XmlInclude(typeof(ActionEmailDeleter))]
    [XmlInclude(typeof(ActionEmailForward))]
    [XmlInclude(typeof(ActionEmailSaver))]
    [XmlInclude(typeof(ActionEmpty))]
    [XmlInclude(typeof(ActionExcel))]
    [XmlInclude(typeof(ActionExcelRead))]
    [XmlInclude(typeof(ActionExcelDelete))]
    [XmlInclude(typeof(ActionExcelUpdate))]
    [XmlInclude(typeof(ActionExcelFind))]
    [XmlInclude(typeof(ActionExcelOnline))]
    [XmlInclude(typeof(ActionHttpRequest))]
    [XmlInclude(typeof(ActionIFTTT))]
    [XmlInclude(typeof(ActionInsertToGoogleSheet))]
    [XmlInclude(typeof(ActionMoveEmail))]
    [XmlInclude(typeof(ActionMsSQL))]
    [XmlInclude(typeof(ActionMySQL))]
    [XmlInclude(typeof(ActionODBC))]
    [XmlInclude(typeof(ActionParseField))]
    [XmlInclude(typeof(ActionPowerShell))]
    [XmlInclude(typeof(ActionRepeat))]
    [XmlInclude(typeof(ActionRunExternalProgram))]
    [XmlInclude(typeof(ActionRunShellCommand))]
    [XmlInclude(typeof(ActionScript))]
    [XmlInclude(typeof(ActionSendEmail))]
    [XmlInclude(typeof(ActionStaticFields))]
    [XmlInclude(typeof(ActionSQLAccess))]
    [XmlInclude(typeof(ActionHub))]
    [XmlInclude(typeof(ActionTXT))]
    [XmlInclude(typeof(ActionZapier))]


    [Serializable]
    public abstract class Action : Item
    {
        // RunChildActions reads this to decide whether the action runs after its parent. Only the
        // After... and WhenACondition... values can run it there; NotSet and the other values keep
        // it from running there.
        [DataMemberAttribute]
        public RunCondition run_condition { get; set; }
    	// Id of the item whose run this action follows. The sign is dropped wherever it is read,
    	// so -5 and 5 both make this a child of item 5.
    	[DataMemberAttribute]
        public int apply_to_output_from_id  { get; set; } 
        
    	// Does the type-specific work for Run. Returning false and throwing both count as failure,
    	// and Run logs a thrown exception's message.
    	protected abstract bool RunSpecific();
        public abstract List<string> ActionGetAddedFields();
        protected abstract void  CheckAndFixNullPropertiesSpecific();
        public abstract void ClearCachedPropertiesSpecific();
        public abstract void ClearStateBetweenEmailsSpecific();

        [Serializable]
        public enum RunCondition
        {
            WhenFieldsAndEmailsAreAvailableFromEmailParser,
            WhenEmailsAreAvailableFromThisEmailSource,
            WhenEmailsPassThisEmailFilter,
            WhenEmailsDoNotPassThisEmailFilter,
            AfterThisActionSuccessfullyRuns,
            AfterThisActionFails,
            AfterThisAction,
            WhenCalledByThisScriptAction,
            WhenAConditionIsMet,
            WhenAConditionIsNotMet,
            NotSet
        }

        
        public Action()
        {
            run_condition = RunCondition.NotSet;
            apply_to_output_from_id = 0;
        }


        // Data contract deserialization builds objects without running constructors or
        // initializers, so a loaded action's members can be null. This sets a null name to an
        // empty string and then lets the subclass fix its own members.
        protected override void CheckAndFixNullProperties()
        {
            if (this.name == null)
                this.name = "";

            CheckAndFixNullPropertiesSpecific();
        }

        // Returns false without running anything, children included, when the action is disabled
        // or no email is being processed. Otherwise the result it returns is also the value
        // RunChildActions uses to pick the children that run.
        public bool Run()
        {
            // Se chequea si el elemento está habilitado
            if (this.enabled == false)
            {
               return  false;
            }

            // Se chequea si existe un email que procesar  (es null cuando estamos editando el formulario web para modificar una acción, por ejemplo)
            if (EmailProcessor.email_being_processed==null)
            {
                return false;
            }

            bool action_is_succesful;
            
            try
            {
                // An exception from this check is handled like a RunSpecific failure: it is logged
                // and passed to the children as false.
                ThrowExceptionIfThisItemIsNotAuthorizedToRun();
                action_is_succesful = this.RunSpecific();       //AQUI se ejecutan las acciones especificas de los distintos tipos de Action
            }
            catch (Exception e)
            {
                action_is_succesful= false;

                // A ThreadAbortException is rethrown, so aborting the processing thread is not
                // logged as an action error and no children run.
                if (e.GetType() == typeof(System.Threading.ThreadAbortException))
                    throw e;
            

                // The message and up to two levels of inner exception messages are logged, each as
                // its own error line; deeper ones are not shown.
                OutputHandler.SendMessage("ERROR EN ACCIÓN: " + e.Message + ".", Static.OutputHandler.MessageType.error, null);
                if (e.InnerException != null)
                {
                    OutputHandler.SendMessage("ERROR EN ACCIÓN: " + e.InnerException.Message + ".", Static.OutputHandler.MessageType.error, null);
                    if (e.InnerException.InnerException != null)
                    {
                        OutputHandler.SendMessage("ERROR EN ACCIÓN: " + e.InnerException.InnerException.Message + ".", Static.OutputHandler.MessageType.error, null);
                    }
                }
            }

            // No se ejecutan las acciones posteriores dentro del RepeatAction, ya que la acción RepeatAction se ejecuta después de repetir así que aquí se ejecutarán  
            // las acciones posteriores dos o más veces (1 vez por iteración, ya que estarían en los hijos del RepeatAction, y a su vez en los hijos de las acciones 
            // sucesivas dentro del Repeat, y así atrás....)
            if (this.GetType() != typeof(ActionRepeat))
            {
                this.RunChildActions(action_is_succesful);
            }

            return action_is_succesful;
        }

        // Runs, in Settings.actions order, the non-hub actions whose apply_to_output_from_id (sign
        // dropped) equals this id, then the hubs whose run_after_these_items contain it. Disabled
        // children are skipped. Because each child's Run calls this method for its own children, a
        // hub listing actions 5 and 7 runs, with its children, once after each of them when both
        // run.
        protected void RunChildActions(bool calling_action_is_succesful)
        {
            // Se ejecutan los hijos de este Action

            // primero se ejecutan los hijos que hay que ejecutar SOLO cuando este Action ha salido bien o ha salido mal
            List<Action> acciones = new List<Action>();
            // Hubs are excluded here and found only by the next query, so a hub's own
            // apply_to_output_from_id never makes it a child.
            acciones.AddRange(Static.Settings.actions.Where(J => (Math.Abs(J.apply_to_output_from_id) == this.id) & !(J is ActionHub) ));
            acciones.AddRange(Static.Settings.actions.Where(J => J is ActionHub && ((ActionHub)J).run_after_these_items.Contains(id)));


            foreach (Action J in acciones)
            {
                if (J.enabled)
                { 
                    if (J.run_condition != Action.RunCondition.WhenCalledByThisScriptAction) // las acciones que llaman scripts se ejecutan cuando es llamada
                    {
                        // chequeamos si la condición de ejecución de la acción se cumple
                        // y en esa caso ejecutamos el action
                        switch (J.run_condition)
                        {
                            case Action.RunCondition.AfterThisAction:
                                break;

                            case Action.RunCondition.AfterThisActionSuccessfullyRuns:
                                if (calling_action_is_succesful == false)
                                {
                                    // A continue inside this switch moves the foreach on to the
                                    // next child, so this child is skipped.
                                    continue;
                                }
                                break;

                            case Action.RunCondition.AfterThisActionFails:
                                if (calling_action_is_succesful == true)
                                {
                                    continue;
                                }
                                break;

                            // The two condition values read the parent's result the same way as
                            // the success and failure values, with true counting as the condition
                            // being met.
                            case Action.RunCondition.WhenAConditionIsMet:
                                if (calling_action_is_succesful == false)
                                {
                                    continue;
                                }
                                break;

                            case Action.RunCondition.WhenAConditionIsNotMet:
                                if (calling_action_is_succesful == true)
                                {
                                    continue;
                                }
                                break;

                            // Any other value, NotSet included, never runs the child from here.
                            default:
                                continue;
                        }

                        // se ejecuta el hijo
                        OutputHandler.SendEvent(new Service.Event() { ep_item_id = J.id, event_type = Service.EventType.item_is_running });


                        ulong id = OutputHandler.SendMessage("",OutputHandler.MessageType.general, null);
                        ulong id0 = OutputHandler.SendMessage("RUNNING ACTION", Static.OutputHandler.MessageType.title, null, null, null, J.id, J.name); 
                        // The child does its own checks, logs its own errors and runs its own
                        // children before the next child starts. Its result is not used here.
                        bool resultado = J.Run();
                    }
                }
            }

            OutputHandler.SendMessage("", OutputHandler.MessageType.general, null);
        }

 
        
   
        // Finds each [#name#] placeholder, where name may hold letters, digits, hyphens,
        // whitespace, underscores, quotes and dots, and replaces it with the last value of that
        // field. For example "[#Subject#]" is 11 characters long, so Substring(2, 7) gives
        // "Subject". If the lookup throws, as Last does on a field with no values, the placeholder
        // becomes empty. Text outside the pattern, such as "[#a,b#]", stays as it is.
        protected string ReplacePlaceHoldersWithFieldValues(string str_with_placeholders, FieldValueList field_set)
        {
            string str_with_values = "";
            System.Text.RegularExpressions.Regex patter_find_placeholders = new System.Text.RegularExpressions.Regex(@"\[\#[A-Za-z0-9\-\s_\""\'\.]+\#\]");
            System.Text.RegularExpressions.MatchCollection ph_collection = patter_find_placeholders.Matches(str_with_placeholders);

            List<string> field_names = new List<string>();
            List<string> field_vaues = new List<string>();

            for (int input_number = 0; input_number < ph_collection.Count; input_number++)
            {
                string f_name = ph_collection[input_number].Value.Substring(2,ph_collection[input_number].Value.Length-4);

                string f_value;
                try {
                    f_value = field_set.GetValues(f_name).Last();
                }
                catch
                {
                    f_value = "";
                }

                if (f_value != null)
                 {
                    field_names.Add(f_name);
                    field_vaues.Add(f_value);
                }
            }

           

            str_with_values = str_with_values + str_with_placeholders;
            // Replace matches ordinally and case-sensitively. A repeated placeholder is listed
            // once per occurrence, but its first pass replaces every occurrence, so the later
            // passes change nothing.
            for (int index = 0; index < field_names.Count; index++)
            {
                str_with_values = str_with_values.Replace("[#" + field_names[index] + "#]", field_vaues[index]);
            }
           
            return str_with_values;
        }

        public bool CausesALoop(Action calling_action)
        {
            return false;
        }


  

        public override void ClearCachedProperties()
        {
            ClearCachedPropertiesSpecific();
        }

        public override void ClearStateBetweenEmails()
        {
            ClearStateBetweenEmailsSpecific();
        }

        // Scans every email source, parser and action and each source's email filters, and keeps
        // those whose GetDirectAscendants contains this id.
        public override List<Item> GetDirectDescendants()
        {
            List<Item> descendants = Static.Settings.email_sources.Cast<Item>().Concat(
                Static.Settings.parsers.Cast<Item>()).Concat(
                Static.Settings.actions.Cast<Item>()).ToList();

            foreach (EmailSources.EmailSource ES in Static.Settings.email_sources)
            {
                descendants.AddRange(ES.email_filters);
            }

            List<Item> no_descendants =  descendants.Where(J => J.GetDirectAscendants().Exists(K => K.id==this.id)  ).Cast<Item>().ToList();
            return no_descendants;
        }
        
        // Returns at most one item, the one named by apply_to_output_from_id with its sign
        // dropped, or an empty list when no item has that id. ActionHub overrides this with its
        // run_after_these_items.
        public override List<Item> GetDirectAscendants()
        {
            List<Item> ascendants = new List<Item>();
            Item ascendant = Static.Settings.GetItemFromId(Math.Abs(apply_to_output_from_id));
            if (ascendant!=null)
            {
                ascendants.Add(ascendant);
            }
            return ascendants;
        }
    }
}
