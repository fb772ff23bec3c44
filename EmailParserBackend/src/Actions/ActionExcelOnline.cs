using System;
using System.Runtime.Serialization;

namespace EmailParserBackend.Actions
{
    /// <summary>
    /// The Excel action under the name the type lists give it: it writes the rows of field values to a
    /// workbook as ActionExcel does.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ActionExcelOnline : ActionExcel
    {
    }
}
