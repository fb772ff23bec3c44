/*
 * Data-contract type that pairs a group number with a name for serialization.
 */
using System.Runtime.Serialization;

namespace EmailParserBackend {
	[DataContract]
	public class ItemGroup {
		public ItemGroup() {

		}

		[DataMember]
		public int number { get; set; }

		[DataMember]
		public string name { get; set; }
	}
}
