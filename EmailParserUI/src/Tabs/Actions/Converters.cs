/*
 * Converters of the action tab: the type of the edited action picks its entry in the type list,
 * and the item chosen under "run after" decides which run conditions apply to it.
 */
using EmailParserUI.ApiClient.Model;
using EmailParserUI.ApiClient.Model.Actions;
using EmailParserUI.ApiClient.Model.Filters;
using EmailParserUI.ApiClient.Model.Parsers;
using EmailParserUI.ApiClient.Model.Sources;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace EmailParserUI.Tabs.Actions
{
    /// <summary>
    /// Turns the bound value into its runtime type, so a binding can match the edited action's
    /// type. Null stays null, and ConvertBack returns Binding.DoNothing, so the binding never
    /// writes back to the source.
    /// </summary>
    public class ObjectToType : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value?.GetType();

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Binding.DoNothing;
    }

    /// <summary>
    /// Visible when the run condition (second value) applies to the item (first value).
    /// </summary>
    public class RunConditionVisibilityForRunAfterItem : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A missing or non-RunCondition second value hides the entry whatever the item is.
            if (!(values[1] is RunCondition condition)) return Visibility.Collapsed;
            bool applies;
            // Cases are tried in order, so ActionBifurcator and the script actions are matched
            // before the general Action case. A new action type that needs its own conditions must
            // be placed above that case.
            switch (values[0])
            {
                case Source _:
                    applies = condition == RunCondition.AfterSource;
                    break;
                case Filter _:
                    // A filter offers both outcomes: emails that pass it and emails that do not.
                    applies = condition == RunCondition.WhenEmailsPassThisEmailFilter || condition == RunCondition.WhenEmailsDoNotPassThisEmailFilter;
                    break;
                case Parser _:
                    applies = condition == RunCondition.AfterParser;
                    break;
                case ActionBifurcator _:
                    applies = condition == RunCondition.AfterActionConditionMet || condition == RunCondition.WhenAConditionIsNotMet;
                    break;
                case ActionScriptCS _:
                case ActionScriptJS _:
                    // Script actions get every condition a plain action gets, plus
                    // WhenCalledByThisScriptAction.
                    applies = condition == RunCondition.AfterAction || condition == RunCondition.AfterThisActionSuccessfullyRuns || condition == RunCondition.AfterThisActionFails || condition == RunCondition.WhenCalledByThisScriptAction;
                    break;
                case ApiClient.Model.Actions.Action _:
                    applies = condition == RunCondition.AfterAction || condition == RunCondition.AfterThisActionSuccessfullyRuns || condition == RunCondition.AfterThisActionFails;
                    break;
                // A null item or any other type hides every condition.
                default:
                    applies = false;
                    break;
            }
            return applies ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Returns null, so the binding is meant to be used one way only.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => null;
    }
}
