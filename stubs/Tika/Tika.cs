// Stand-in for Apache Tika (org.apache.tika.*) as IKVM hands it to .NET: only the members that
// FileTextExtractor calls. PDF text comes from PdfPig.
using System;
using System.Linq;
using System.Text;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;

namespace org.apache.tika.metadata {

	public class Metadata {
	}
}

namespace org.apache.tika.parser {

	public class ParseContext {
	}
}

namespace org.apache.tika.parser.txt {

	// Nothing here is called; the class only makes the namespace that Program.cs imports exist.
	internal class TXTParser {
	}
}

namespace org.apache.tika.sax {

	public class ToTextContentHandler {
		internal readonly StringBuilder text = new StringBuilder();
	}

	public class BodyContentHandler {
		readonly ToTextContentHandler handler;

		public BodyContentHandler(ToTextContentHandler handler) {
			this.handler = handler;
		}

		internal void characters(string text) {
			handler.text.Append(text);
		}

		public string toString() {
			return handler.text.ToString();
		}
	}
}

namespace org.apache.tika.parser.pdf {
	using org.apache.tika.metadata;
	using org.apache.tika.sax;

	public class PDFParserConfig {
		internal bool sortByPosition;
		internal bool enableAutoSpace = true;
		internal double spacingTolerance = 0.5;

		public void setSortByPosition(bool value) {
			sortByPosition = value;
		}

		public void setEnableAutoSpace(bool value) {
			enableAutoSpace = value;
		}

		public void setSpacingTolerance(java.lang.Float value) {
			spacingTolerance = value.value;
		}
	}

	public class PDFParser {
		PDFParserConfig config = new PDFParserConfig();

		public void setPDFParserConfig(PDFParserConfig config) {
			this.config = config;
		}

		public void parse(java.io.FileInputStream stream, BodyContentHandler handler, Metadata metadata, ParseContext context) {
			using (PdfDocument document = PdfDocument.Open(stream.bytes)) {
				foreach (Page page in document.GetPages()) {
					handler.characters(PageText(page) + "\n");
				}
			}
		}

		// Letters in content order, or top to bottom and left to right when sorted by position; a new line where the
		// baseline moves, and with auto space a space where the gap to the next letter passes the spacing tolerance.
		string PageText(Page page) {
			var letters = config.sortByPosition
				? page.Letters.OrderByDescending(l => Math.Round(l.StartBaseLine.Y)).ThenBy(l => l.StartBaseLine.X).ToList()
				: page.Letters.ToList();
			var text = new StringBuilder();
			Letter previous = null;
			foreach (Letter letter in letters) {
				if (previous != null) {
					if (Math.Abs(letter.StartBaseLine.Y - previous.StartBaseLine.Y) > Math.Max(previous.PointSize, 1) / 2) {
						text.Append('\n');
					} else if (config.enableAutoSpace && !string.IsNullOrWhiteSpace(previous.Value) && !string.IsNullOrWhiteSpace(letter.Value)
						&& letter.StartBaseLine.X - previous.EndBaseLine.X > config.spacingTolerance * previous.Width) {
						text.Append(' ');
					}
				}
				text.Append(letter.Value);
				previous = letter;
			}
			return text.ToString();
		}
	}
}
