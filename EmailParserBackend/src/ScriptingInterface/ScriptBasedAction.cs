/*
 * Provides a base for script-defined actions: subclasses implement Run, and scripts call
 * CallAction to run a configured action by name. CallAction finds the action in Settings.actions,
 * copies the given fields onto the email in run_with_the_fields_from_this_email, reports the run
 * to the front end and returns the action's own result.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using EmailParserBackend.Actions;
using EmailParserBackend.EmailSources;
using EmailParserBackend.Static;
using System.Net.Mail;

namespace EmailParserBackend.ScriptingInterface
{
	public abstract class ScriptBasedAction
	{
		/// <summary>
		/// Must be assigned before CallAction is used, since CallAction updates this email's fields
		/// before running the action.
		/// </summary>
		public Email run_with_the_fields_from_this_email;
		public abstract bool Run(MailMessage msg, NameValueCollection fields);

		public bool CallAction(string action_name, MailMessage msg, NameValueCollection field_set)
		{
			// Names must match exactly; the first configured action with that name is used, and no
			// match leads to the exception below.
			Actions.Action my_action = Settings.actions.FirstOrDefault(a => a.name == action_name);

			if (my_action == null)
			{
				throw new Exception(A.IS.S(8094) + action_name + Environment.NewLine);
			}

			//Update the email with the correct field set
			run_with_the_fields_from_this_email.CompareAndUpdateFieldsOnEmail(field_set);

			//Send the event to the front end.
			UInt64 event_id = OutputHandler.SendEvent(new Service.Event
			{
				ep_item_id = my_action.id,
				event_type = Service.EventType.item_is_running,
			});
			UInt64 id2 = OutputHandler.SendMessage("");
			UInt64 id = OutputHandler.SendMessage(A.IS.S(8141), OutputHandler.MessageType.title, null, null, null, my_action.id, my_action.name);

			return my_action.Run();
		}

		public void Print(string message)
		{
			UInt64 id2 = OutputHandler.SendMessage(message);
		}
	}
}
