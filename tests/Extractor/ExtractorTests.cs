/*
 * Runs the FileTextExtractor program the way a command line would, by invoking its non-public
 * static Main through reflection with an input path, an output path and optional "name:value"
 * options. Each test then checks Main's return code and the exact text written to the output file.
 * Input files are built in code: the PDF with PdfPig's writer and the DOCX with the Open XML SDK.
 * xUnit creates a new instance for each test, so every test gets its own temporary folder from the
 * constructor, and Dispose deletes it with all its contents.
 */
using System;
using System.IO;
using System.Reflection;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using Xunit;

// The text extractor's jobs, through its own Main.
public class ExtractorTests : IDisposable {
	/// <summary>
	/// The random name keeps folders from parallel or earlier runs apart.
	/// </summary>
	readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

	public ExtractorTests() {
		Directory.CreateDirectory(folder);
	}

	public void Dispose() {
		Directory.Delete(folder, true);
	}

	static int Main(params string[] args) {
		MethodInfo main = Assembly.Load("FileTextExtractor").GetType("FileTextExtractor.Program")
			.GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
		// The string array is wrapped in an object array so it arrives as Main's single parameter
		// instead of being spread out as separate arguments.
		return (int)main.Invoke(null, new object[] { args });
	}

	[Fact]
	public void PdfComesOutAsTextSortedAndSpacedOrInContentOrder() {
		// The lower line is drawn first; the two words of the upper line are drawn apart, with no space between them.
		var builder = new PdfDocumentBuilder();
		PdfDocumentBuilder.AddedFont font = builder.AddStandard14Font(Standard14Font.Helvetica);
		PdfPageBuilder page = builder.AddPage(UglyToad.PdfPig.Content.PageSize.A4);
		// PDF y grows upward, so y=600 is the lower line even though it is drawn first.
		page.AddText("Second", 12, new PdfPoint(50, 600), font);
		page.AddText("Hello", 12, new PdfPoint(50, 700), font);
		// This starts a gap to the right of "Hello" without a space character; only auto spacing
		// can turn that gap into "Hello World".
		page.AddText("World", 12, new PdfPoint(100, 700), font);
		string pdf = Path.Combine(folder, "letter.pdf");
		File.WriteAllBytes(pdf, builder.Build());

		Assert.Equal(0, Main(pdf, Path.Combine(folder, "sorted.txt"), "pdf_sort_text_by_position:true", "pdf_auto_spacing:true"));
		Assert.Equal(0, Main(pdf, Path.Combine(folder, "plain.txt"), "pdf_sort_text_by_position:false", "pdf_auto_spacing:false"));

		// Sorted by position, the upper line (y=700) comes first. The expected line ends are a
		// literal "\r\n" rather than Environment.NewLine.
		Assert.Equal("Hello World\r\nSecond\r\n", File.ReadAllText(Path.Combine(folder, "sorted.txt")));
		// With both options off, the text keeps drawing order and the words join as "HelloWorld".
		Assert.Equal("Second\r\nHelloWorld\r\n", File.ReadAllText(Path.Combine(folder, "plain.txt")));
	}

	[Fact]
	public void DocxComesOutAsText() {
		string docx = Path.Combine(folder, "letter.docx");
		using (WordprocessingDocument document = WordprocessingDocument.Create(docx, WordprocessingDocumentType.Document)) {
			document.AddMainDocumentPart().Document = new Document(new Body(
				new Paragraph(new Run(new Text("Invoice 42"))),
				new Paragraph(new Run(new Text("Total due:")), new Run(new Text(" 17 EUR") { Space = SpaceProcessingModeValues.Preserve }))));
		}

		Assert.Equal(0, Main(docx, Path.Combine(folder, "letter.txt")));

		string nl = Environment.NewLine;
		// The expected text separates the paragraphs with "\n" and ends with three
		// Environment.NewLine, and the preserved leading space of " 17 EUR" is kept.
		Assert.Equal("Invoice 42\nTotal due: 17 EUR" + nl + nl + nl, File.ReadAllText(Path.Combine(folder, "letter.txt")));
	}

	[Fact]
	public void TooFewArgumentsGiveTheUsageLine() {
		TextWriter console = Console.Out;
		var output = new StringWriter();
		// Console output is captured so the usage line can be checked, and restored in finally
		// even if the assertion throws.
		Console.SetOut(output);
		try {
			Assert.Equal(-1, Main("only-one"));
		} finally {
			Console.SetOut(console);
		}
		Assert.StartsWith("Wrong arguments. Usage FileTextExtractor", output.ToString());
	}
}
