// Stand-in for TikaOnDotNet.TextExtraction: only the members that FileTextExtractor calls.
// Word (.docx) and Excel (.xlsx) files are read with DocumentFormat.OpenXml, HTML with HtmlAgilityPack,
// anything else as text.
using System;
using System.IO;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using HtmlAgilityPack;
using Word = DocumentFormat.OpenXml.Wordprocessing;

namespace TikaOnDotNet.TextExtraction {

	public class TextExtractionResult {
		public string Text { get; set; }
	}

	public class TextExtractor {

		public TextExtractionResult Extract(string filePath) {
			switch (Path.GetExtension(filePath).ToLowerInvariant()) {
				case ".docx": return new TextExtractionResult { Text = WordText(filePath) };
				case ".xlsx": return new TextExtractionResult { Text = ExcelText(filePath) };
				case ".htm":
				case ".html": return new TextExtractionResult { Text = HtmlText(filePath) };
			}
			// Any extension other than the four above is read as text here, and a NUL character
			// makes it throw. TikaOnDotNet instead detects the file's type and parses it with
			// Tika, and its result carries more than the text.
			string text = File.ReadAllText(filePath);
			if (text.Contains('\0')) {
				throw new NotSupportedException("Unsupported file type: " + filePath);
			}
			return new TextExtractionResult { Text = text };
		}

		static string WordText(string filePath) {
			using (WordprocessingDocument document = WordprocessingDocument.Open(filePath, false)) {
				return string.Join("\n", document.MainDocumentPart.Document.Body.Descendants<Word.Paragraph>()
					.Select(p => string.Concat(p.Descendants<Word.Text>().Select(t => t.Text))));
			}
		}

		static string ExcelText(string filePath) {
			var text = new StringBuilder();
			using (SpreadsheetDocument document = SpreadsheetDocument.Open(filePath, false)) {
				WorkbookPart workbook = document.WorkbookPart;
				SharedStringTable sharedStrings = workbook.SharedStringTablePart?.SharedStringTable;
				foreach (Sheet sheet in workbook.Workbook.Sheets.Elements<Sheet>()) {
					if (workbook.GetPartById(sheet.Id) is WorksheetPart part) {
						text.Append(sheet.Name).Append('\n');
						foreach (Row row in part.Worksheet.Descendants<Row>()) {
							text.Append(string.Join("\t", row.Elements<Cell>().Select(c => CellText(c, sharedStrings)))).Append('\n');
						}
					}
				}
			}
			return text.ToString();
		}

		static string CellText(Cell cell, SharedStringTable sharedStrings) {
			if (cell.DataType?.Value == CellValues.SharedString) {
				return sharedStrings.ElementAt(int.Parse(cell.CellValue.Text)).InnerText;
			}
			if (cell.DataType?.Value == CellValues.InlineString) {
				return cell.InlineString.InnerText;
			}
			return cell.CellValue?.Text ?? "";
		}

		// The text of the page's body, without scripts and styles.
		static string HtmlText(string filePath) {
			var document = new HtmlDocument();
			document.Load(filePath);
			HtmlNode root = document.DocumentNode.SelectSingleNode("//body") ?? document.DocumentNode;
			return HtmlEntity.DeEntitize(string.Concat(root.Descendants().OfType<HtmlTextNode>()
				.Where(t => t.ParentNode.Name != "script" && t.ParentNode.Name != "style").Select(t => t.Text))).Trim();
		}
	}
}
