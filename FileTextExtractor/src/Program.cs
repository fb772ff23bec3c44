/*
 * Writes the text of a file to a text file and exits with a status code. The first argument is the
 * input path and the second the output path; any further arguments of the form name:value become
 * options. A .pdf input goes through Tika's PDF parser, set up from the options
 * pdf_sort_text_by_position (off unless "true") and pdf_auto_spacing (on unless set to something
 * other than "true"). Any other file goes through TikaOnDotNet's text extractor. The exit code is
 * 0 on success, -1 with fewer than two arguments, and -2 with the exception's message printed when
 * anything throws.
 */
using org.apache.tika.metadata;
using org.apache.tika.parser;
using org.apache.tika.parser.pdf;
using org.apache.tika.parser.txt;
using org.apache.tika.sax;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TikaOnDotNet.TextExtraction;

namespace FileTextExtractor {

    class Program {
        static int Main(string[] args) {
            try {

				if (args.Count() < 2) {
					Console.WriteLine("Wrong arguments. Usage FileTextExtractor <original_file_path> <destionation_txt_file_path>");
					return -1;
				}

				// The name is everything before the first colon and the value is the rest, so
				// "a:b:c" gives name "a" and value "b:c"; an argument with no colon does not match
				// and is skipped.
				Regex regexItem = new Regex("(?'name'.*?)\\:(?'value'.*)");

				Dictionary<string, string> dicParameters = new Dictionary<string, string>();

				if (args.Count() > 2) {
					for (int i = 2; i < args.Count(); i++) {
						Match match = regexItem.Match(args[i]);

						if (match.Success) {
							// A name given twice makes Add throw, so the run ends in the catch
							// with -2.
							dicParameters.Add(match.Groups["name"].ToString(), match.Groups["value"].ToString());
						}
					}
				}

				var	sourceFilePath = args[0];
				var	destinationFilePath = args[1];

				// The extension is compared case-insensitively, so ".PDF" also takes the PDF path.
				if (Path.GetExtension(sourceFilePath).Equals(".pdf", StringComparison.InvariantCultureIgnoreCase)) {

					PDFParserConfig pdfConfig = new PDFParserConfig();

					if (dicParameters.ContainsKey("pdf_sort_text_by_position")) {
						if (dicParameters["pdf_sort_text_by_position"].Equals("true", StringComparison.InvariantCultureIgnoreCase)) {
							pdfConfig.setSortByPosition(true);
						} else {
							pdfConfig.setSortByPosition(false);
						}
					} else {
						pdfConfig.setSortByPosition(false);
					}

					if (dicParameters.ContainsKey("pdf_auto_spacing")) {
						if (dicParameters["pdf_auto_spacing"].Equals("true", StringComparison.InvariantCultureIgnoreCase)) {
							pdfConfig.setEnableAutoSpace(true);
						} else {
							pdfConfig.setEnableAutoSpace(false);
						}
					} else {
						pdfConfig.setEnableAutoSpace(true);
					}


					pdfConfig.setSpacingTolerance(new java.lang.Float(0.001));		// 0.001 => 1/1000. Any movement less than 1/1000 means the new tokens are considered the same word; add a space, and continue.


					BodyContentHandler handler = new BodyContentHandler(new ToTextContentHandler());
					Metadata metadata = new Metadata();
					java.io.FileInputStream inputstream = new java.io.FileInputStream(new java.io.File(sourceFilePath));
					ParseContext pcontext = new ParseContext();

					//parsing the document using PDF parser
					PDFParser pdfparser = new PDFParser();
					pdfparser.setPDFParserConfig(pdfConfig);
					pdfparser.parse(inputstream, handler, metadata, pcontext);

					// Each "\n" in the parser's text becomes "\r\n" before the file is written.
					File.WriteAllText(destinationFilePath, handler.toString().Replace("\n", "\r\n"));

				} else {
					// get the extractor
					var textExtractor = new TextExtractor();

					// extract the text of the document
					var result = textExtractor.Extract(sourceFilePath);

					// output the text
					File.WriteAllText(destinationFilePath, result.Text+ Environment.NewLine + Environment.NewLine + Environment.NewLine);
				}
				

				// Both paths reach here only after the output file has been written.
				return 0;

			} catch (Exception ex) {
				Console.WriteLine(ex.Message);
				return -2;
            }
        }
    }
}
