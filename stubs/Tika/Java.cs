// Stand-in for the Java class library as IKVM hands it to .NET (java.io, java.lang):
// only the members that FileTextExtractor calls.
namespace java.lang {

	public class Float {
		internal readonly double value;

		public Float(double value) {
			this.value = value;
		}
	}
}

namespace java.io {

	public class File {
		internal readonly string path;

		public File(string path) {
			this.path = path;
		}
	}

	public class FileInputStream {
		internal readonly byte[] bytes;

		public FileInputStream(File file) {
			bytes = System.IO.File.ReadAllBytes(file.path);
		}
	}
}
