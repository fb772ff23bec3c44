using System;
using System.Runtime.Serialization;

namespace EmailParserBackend.EmailSources {
    /// <summary>
    /// Mail of a Gmail account that carries a label. This holds the source's settings; reading the
    /// mail is not part of this build yet, so it behaves as an empty source.
    /// </summary>
    [Serializable]
    [DataContract(Name = "SourceGmail")]
    public class EmailSourceGmail : EmailSourceEmpty {
        [DataMember]
        public string label { get; set; } = "";

        protected override void CheckAndFixNullPropertiesSpecific() {
            if (label == null) label = "";
        }
    }
}
