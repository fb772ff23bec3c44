using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace EmailParserUI.ApiClient.Model.Actions
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "ActionBifurcator.BifurcatorCondition", Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Actions")]
    public enum BifurcatorCondition : int
    {
        [EnumMember()]
        IsEqual = 0,

        [EnumMember()]
        IsDifferent = 1,

        [EnumMember()]
        IsGreaterThan = 2,

        [EnumMember()]
        IsLessThan = 3,

        [EnumMember()]
        IsGreaterOrEqualThan = 4,

        [EnumMember()]
        IsLessOrEquealThan = 5,

        [EnumMember()]
        ContainsCaseSensitive = 6,

        [EnumMember()]
        ContainsCaseInsensitive = 7,

        [EnumMember()]
        ContainsAnything = 8,

        [EnumMember()]
        MatchesRegExp = 9,
    }
}
