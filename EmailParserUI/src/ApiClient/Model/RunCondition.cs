using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace EmailParserUI.ApiClient.Model
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "Action.RunCondition", Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Actions")]
    public enum RunCondition : int
    {
        [EnumMember(Value = "WhenFieldsAndEmailsAreAvailableFromEmailParser")]
        AfterParser = 0,

        [EnumMember(Value = "WhenEmailsAreAvailableFromThisEmailSource")]
        AfterSource = 1,

        [EnumMember()]
        WhenEmailsPassThisEmailFilter = 2,

        [EnumMember()]
        WhenEmailsDoNotPassThisEmailFilter = 3,

        [EnumMember()]
        AfterThisActionSuccessfullyRuns = 4,

        [EnumMember()]
        AfterThisActionFails = 5,

        [EnumMember(Value = "AfterThisAction")]
        AfterAction = 6,

        [EnumMember()]
        WhenCalledByThisScriptAction = 7,

        [EnumMember(Value = "WhenAConditionIsMet")]
        AfterActionConditionMet = 8,

        [EnumMember()]
        WhenAConditionIsNotMet = 9,

        [EnumMember()]
        NotSet = 10,
    }
}
