using EmailParserUI.ApiClient.Model;
using EmailParserUI.ApiClient.Model.Fields;
using EmailParserUI.ApiClient.Model.Parsers;
using System.Collections.Generic;

namespace EmailParserUI.Tabs.Parsers
{
    static public class Examples
    {
        #region Example 1 - Text

        public static string example_1_text = @"#ORDER NUMBER: 589368296
#CUSTOMER: GalleRix United Kingdom 
#AWB: DHL 5265120651
#CS AGENT: Darko; LN
#SEND DATE: 27.10.2018
#ORDER TYPE: Paid
#COUNTRY: PL
#CURRENCY: PLN
#ORDER COMMENT:
#detail: Wypakowanie produktów, 
#detail: Oklejenie toreb.";

        public static QuickExamples.ExampleInfo example_1 = new QuickExamples.ExampleInfo
        {
            name = "Examples.example_1.name",
            description = "Examples.example_1.description",
            item = new Parser(),
            associated_items = new List<Item>
            {
                new FieldStartsWithContinuesUntil
                {
                    name = "The starting delimiter is a text",
                    get_field_from = "Extract from the email text",
                    enabled = true,
                    start_delimiter_type = FieldStartsWithContinuesUntil.DelimiterType.text,
                    start_delimiter = "#ORDER COMMENT:",
                    end_delimiter_type = FieldStartsWithContinuesUntil.DelimiterType.end_of_line,
                    test_input_text = Examples.example_1_text,
                    trim_output = true
                },
                new FieldRegExp
                {
                    name = "Regular expression",
                    get_field_from = "Extract from the email text",
                    enabled = true,
                    expression = @"^#detail: .*",
                    test_input_text = Examples.example_1_text,
                    trim_output = true
                },
                new FieldStartsWithContinuesUntil
                {
                    name = "Girl originator of the call",
                    get_field_from = "Extract from the email text",
                    enabled = true,
                    start_delimiter_type = FieldStartsWithContinuesUntil.DelimiterType.text,
                    start_delimiter = "#CS AGENT:",
                    end_delimiter_type = FieldStartsWithContinuesUntil.DelimiterType.end_of_line,
                    test_input_text = Examples.example_1_text,
                    trim_output = true
                },
                new FieldStartsWithContinuesUntil
                {
                    name = "Country (GalleRix country codes)",
                    get_field_from = "Extract from the email text",
                    enabled = true,
                    start_delimiter_type = FieldStartsWithContinuesUntil.DelimiterType.text,
                    start_line_pos = 5,
                    start_char_pos = 7,
                    start_delimiter = "#COUNTRY:",
                    end_delimiter_type = FieldStartsWithContinuesUntil.DelimiterType.end_of_line,
                    test_input_text = Examples.example_1_text,
                    trim_output = true
                },
                new FieldStartsWithContinuesUntil
                {
                    name = "Comment",
                    get_field_from = "Extract from the email text",
                    enabled = true,
                    start_delimiter_type = FieldStartsWithContinuesUntil.DelimiterType.text,
                    start_delimiter = "-",
                    end_delimiter_type = FieldStartsWithContinuesUntil.DelimiterType.end_of_text,
                    test_input_text = Examples.example_1_text,
                    trim_output = true
                }
            }
        };

        #endregion Text

        #region Example 2 - PDF

        public static string example_2_pdf_text = @"Storage Note No.:       G363791       
EarlySupplyChain TechLab     
Navigation Information:       
BRILAVO WAREHOUSE ZONE C                                                                                  

Print Date:                       12:38:22 22/01/19      

Carton No: 2 
================================================================================
3039/2               Cinnamon Bark Oil 15mL  

Best Before US Date:  6/1/23

REF Code:  360108000000000000286139

Item In:         K10002176               Batch In:           18001D50  
Item Out:        K10002176               Batch Out:          18001D50  


Weight:          3.78 KG 

Dimensions:                                                               
5 cm  by 9 cm by 1.5 cm

Reason Code:                  Reason Desc: 
================================================================================
3039/2               Cinnamon Bark Oil 15mL  

Best Before US Date:  6/1/23

REF Code:  360108000000000000463004

Item In:         K10002176               Batch In:           18001D50  
Item Out:        K10002176               Batch Out:          18001D50  


Weight:          3.78 KG 

Dimensions:                                                               
5 cm  by 9 cm by 1.5 cm

Reason Code:                  Reason Desc: ";

        public static string example_2_text_2 = @"KL21
28.02.18
300 hadas
Choco
55 U°Bx
230

Sandía 
Caqui
Kiwi
Yacón
M.C.Clem
”Cilantro”
2,5%
 

         
%/10000
56
RTO 10/10 01 X PALETA 15 X 5

Siembra: 23/07/19
Cosecha: 31/05/20
Cubierta";

        public static QuickExamples.ExampleInfo example_2 = new QuickExamples.ExampleInfo
        {
            name = "Examples.example_2.name",
            description = "Examples.example_2.description",
            item = new Parser(),
            associated_items = new List<Item>
            {
                new FieldAttachmentReader
                {
                    name = "Read the pdf with the collected products",
                    use_file_filter = true,
                    get_field_from = "Extract from the email subject",
                    enabled = true,
                    file_filter = "*Collected-products*.pdf",
                },
                new FieldStartsWithContinuesUntil
                {
                    name = "Read the text until the first occurrence of Cinnamon Bark Oil 15mL",
                    get_field_from = "Read the pdf with the collected products",
                    enabled = true,
                    start_delimiter_type = FieldStartsWithContinuesUntil.DelimiterType.text,
                    start_delimiter = "Cinnamon Bark Oil 15mL",
                    end_delimiter_type = FieldStartsWithContinuesUntil.DelimiterType.text,
                    end_delimiter = "Cinnamon Bark Oil 15mL",
                    test_input_text = example_2_pdf_text,
                },
                new FieldStartsWithContinuesUntil
                {
                    name = "Read the text until the second occurrence of 'Cinnamon Bark Oil 15mL'",
                    get_field_from = "Read the pdf with the collected products",
                    enabled = true,
                    start_delimiter_type = FieldStartsWithContinuesUntil.DelimiterType.text,
                    start_delimiter = "Cinnamon Bark Oil 15mL",
                    end_delimiter_type = FieldStartsWithContinuesUntil.DelimiterType.text,
                    end_delimiter = "Cinnamon Bark Oil 15mL",
                    test_input_text = example_2_pdf_text
                },
                new FieldStartsWithContinuesUntil
                {
                    name = "Read the text from the second occurrence of 'Cinnamon Bark Oil 15mL' until the next 'Cinnamon Bark Oil 15mL'",
                    get_field_from = "Read the pdf with the collected products",
                    enabled = true,
                    start_delimiter_type = FieldStartsWithContinuesUntil.DelimiterType.text,
                    start_delimiter = "Cinnamon Bark Oil 15mL",
                    end_delimiter_type = FieldStartsWithContinuesUntil.DelimiterType.text,
                    end_delimiter = "Cinnamon Bark Oil 15mL",
                    test_input_text = example_2_pdf_text,
                    trim_output = true
                },
                new FieldStartsWithContinuesUntil
                {
                    name = "Read until the end of the first field",
                    get_field_from = "Read the text until the first occurrence of Cinnamon Bark Oil 15mL",
                    enabled = true,
                    start_delimiter_type = FieldStartsWithContinuesUntil.DelimiterType.specific_position,
                    start_line_pos = 1,
                    start_char_pos = 1,
                    end_delimiter_type = FieldStartsWithContinuesUntil.DelimiterType.end_of_line,
                    test_input_text = example_2_text_2,
                    trim_output = true
                },
                new FieldStartsWithContinuesUntil
                {
                    name = "From the '-' after the first line until the end of the second",
                    get_field_from = "Read the text until the first occurrence of Cinnamon Bark Oil 15mL",
                    enabled = true,
                    start_delimiter_type = FieldStartsWithContinuesUntil.DelimiterType.specific_position,
                    start_line_pos = 3,
                    start_char_pos = 13,
                    start_delimiter = "-",
                    end_delimiter_type = FieldStartsWithContinuesUntil.DelimiterType.end_of_line,
                    test_input_text = example_2_text_2,
                    trim_output = true
                },
                new FieldRegExp
                {
                    name = "Take the second number until '%'",
                    get_field_from = "Read the text until the first occurrence of Cinnamon Bark Oil 15mL",
                    enabled = true,
                    expression = @"-\d+,(\d+)%",
                    test_input_text = example_2_text_2,
                    trim_output = true
                },
                new FieldRegExp
                {
                    name = "Take the digit after the first 'U'",
                    get_field_from = "Read the text until the first occurrence of Cinnamon Bark Oil 15mL",
                    enabled = true,
                    expression = @"^U(\d)",
                    test_input_text = example_2_text_2,
                    trim_output = true
                },

            }
        };

        #endregion PDF 

        #region Example 3 - HTML

        public static string example_3_text = @"<p>Label=galleRix_DE</p>
<p>DocPath=pdf/DE/HEL/0/DHL3024810009_12332126_0_1601385451.pdf</p>
<p>Special=COD 103.20 Euro</p>
<p>Content body=</p>
<div>
<div>
<div>
<p class=""MsoNormal""><a href=""https://meta.intraship.de/MetaServices/RTC.service?arch=pdf/DE/HEL/0/DHL3024810009_12332126_0_1601385451.pdf""><span style=""font-weight: bold;"">RTC-Archiv: 12332126 GalleRix<br>3024810009 - Don't reply to this message</span></a></p>
<hr size=""2"" width=""100%"" align=""left"">
<p class=""MsoNormal""><span style=""font-weight: bold;"">Content</span></p>
<p class=""MsoNormal"">Label = galleRix_DE<br>
DocPath = pdf/DE/HEL/0/DHL3024810009_12332126_0_1601385451.pdf<br>
Special = COD 103.20 Euro<br>
Content =<br>
<br>
GalleRix<br>
Karla Brenning 19/2                    DHL Tracking No.:<br>
D  -  12345 Heidenfurt                 003024810009 12<br>
___________________________________<br>
<br>
<br>
COD 103,20 Euro</p>
<p class=""MsoNormal""><img id=""LP0072024315"" style=""max-width: 1000px; width: 100%; height: auto;"" alt=""Image"" src=""cid:_1_01D6A3E8AB22C840004E06FDA18C72A8""></p></div>
<div>
<p class=""MsoNormal"">This e-mail was generated automatically. It is only sent to an address that cannot receive any replies. If you need to send a message to this workflow, please use a valid sender address and send it to the address cis-noreply@dpdhl.com.<br><br>
This e-mail was generated automatically. It is only sent to an address<br>
that cannot receive any replies. If you need to send a message to this<br>
workflow, please use a valid sender address and send it to the address<br>
cis-noreply@dpdhl.com.</p>
<hr size=""2"" width=""100%"" align=""left"">
Mit freundlichen Grüßen <br><br>
Ihr Serviceteam <br><br>
Deutsche Post DHL Home <br>
<br>
<b>Good Business Hour</b>:<br><br>
Mo - Fr 8.00 - 12.00 <br>
<br>
<b>Deutsche Post DHL Home</b> . Lindenallee 36 . D-54321 Mooshain<br>
Geschäftsführer: Anna Korbel .Lukas Brandt<br>
Firmensitz: Lindenallee 36 . D-54321 Mooshain<br>
Amtsgericht Coesfeld . Sitz: Dortmund . HRB 19542<br>
USt-IdNr.: DE265907181<br>
_______________________________________________________________________<br>
</p>
</div></div>
</div>";

        public static string example_3_text_1 = @"<div>
<div>
<div>
<p class=""MsoNormal""><a href=""https://meta.intraship.de/MetaServices/RTC.service?arch=pdf/DE/HEL/0/DHL3024810009_12332126_0_1601385451.pdf""><span style=""font-weight: bold;"">RTC-Archiv: 12332126 GalleRix<br>3024810009 - Don't reply to this message</span></a></p>
<hr size=""2"" width=""100%"" align=""left"">
<p class=""MsoNormal""><span style=""font-weight: bold;"">Content</span></p>
<p class=""MsoNormal"">Label = galleRix_DE<br>
DocPath = pdf/DE/HEL/0/DHL3024810009_12332126_0_1601385451.pdf<br>
Special = COD 103.20 Euro<br>
Content =<br>
<br>
GalleRix<br>
Karla Brenning 19/2                    DHL Tracking No.:<br>
D  -  12345 Heidenfurt                 003024810009 12<br>
___________________________________<br>
<br>
<br>
COD 103,20 Euro</p>
<p class=""MsoNormal""><img id=""LP0072024315"" style=""max-width: 1000px; width: 100%; height: auto;"" alt=""Image"" src=""cid:_1_01D6A3E8AB22C840004E06FDA18C72A8""></p></div>
<div>
<p class=""MsoNormal"">This e-mail was generated automatically. It is only sent to an address that cannot receive any replies. If you need to send a message to this workflow, please use a valid sender address and send it to the address cis-noreply@dpdhl.com.<br><br>
This e-mail was generated automatically. It is only sent to an address<br>
that cannot receive any replies. If you need to send a message to this<br>
workflow, please use a valid sender address and send it to the address<br>
cis-noreply@dpdhl.com.</p>
<hr size=""2"" width=""100%"" align=""left"">
Mit freundlichen Grüßen <br><br>
Ihr Serviceteam <br><br>
Deutsche Post DHL Home <br>
<br>
<b>Good Business Hour</b>:<br><br>
Mo - Fr 8.00 - 12.00 <br>
<br>
<b>Deutsche Post DHL Home</b> . Lindenallee 36 . D-54321 Mooshain<br>
Geschäftsführer: Anna Korbel .Lukas Brandt<br>
Firmensitz: Lindenallee 36 . D-54321 Mooshain<br>
Amtsgericht Coesfeld . Sitz: Dortmund . HRB 19542<br>
USt-IdNr.: DE265907181<br>
_______________________________________________________________________<br>
</p>
</div></div>
</div>";

        public static string example_3_text_2 = @"<p class=""MsoNormal""><a href=""https://meta.intraship.de/MetaServices/RTC.service?arch=pdf/DE/HEL/0/DHL3024810009_12332126_0_1601385451.pdf""><span style=""font-weight: bold;"">RTC-Archiv: 12332126 GalleRix<br>14/14 78 978 456 45 - Don't reply to this message</span></a></p>
<hr size=""2"" width=""100%"" align=""left"">
<p class=""MsoNormal""><span style=""font-weight: bold;"">Content</span></p>
<p class=""MsoNormal"">Label = galleRix_DE f14i05<br>
DocPath = pdf/DE/HEL/0/DHL3024810009_12332126_0_1601385451.pdf<br>
Special = COD 103.20 Euro<br>
Content =<br>
<br>
GalleRix<br>
Karla Brenning 19/2                    DHL Tracking No.:<br>
D  -  12345 Heidenfurt                 003024810009 12<br>
___________________________________<br>
<br>
<br>
COD 103,20 Euro</p>";

        public static string example_3_text_3 = example_3_text;

        public static QuickExamples.ExampleInfo example_3 = new QuickExamples.ExampleInfo
        {
            name = "Examples.example_3.name",
            description = "Examples.example_3.description",
            item = new Parser(),
            associated_items = new List<Item>
            {
                new FieldHTMLTag
                {
                    name = "The new RTC archive HTML",
                    get_field_from = "Extract from the email content",
                    enabled = true,
                    xpath = "p",
                    html_capture_method = HTMLCaptureMethod.XPath,
                    test_input_text = Examples.example_3_text,
                    css_property_name_values = new System.Collections.ObjectModel.ObservableCollection<FieldHTMLTag.NameValueTuple>
                    {
                    }
                },
                new FieldHTMLTag
                {
                    name = "1. DIV tag",
                    get_field_from = "Extract from the email content",
                    enabled = true,
                    xpath = (@"div[ 1 ]"),
                    html_capture_method = HTMLCaptureMethod.XPath,
                    test_input_text = Examples.example_3_text,
                    css_property_name_values = new System.Collections.ObjectModel.ObservableCollection<FieldHTMLTag.NameValueTuple>
                    {
                    }
                },
                new FieldStartsWithContinuesUntil
                {                   
                    name = "Text until last '<hr size=\"2\" ...'",
                    get_field_from = "The new RTC archive HTML",
                    enabled = true,
                    start_delimiter_type = FieldStartsWithContinuesUntil.DelimiterType.text,    
                    start_delimiter = "<hr size=\"2\" width=\"100%\" align=\"left\">",
                    end_delimiter_type = FieldStartsWithContinuesUntil.DelimiterType.text,    
                    end_delimiter = "<hr size=\"2\" width=\"100%\" align=\"left\">",
                    test_input_text = Examples.example_3_text_1
                },
                new FieldFilteringAndReplacing
                {   
                    name = "Remove characters after 3024810009",
                    get_field_from = "1. DIV tag",
                    enabled = true,
                    replace_the_following_text = true,
                    replace_the_following_text_text_is_wildcard_expression = true,
                    replace_the_following_text_text = @"(?<=3024810009)\s.*",
                    test_input_text = Examples.example_3_text_2
                },
                new FieldStartsWithContinuesUntil
                {
                    name = "Text from 'DHL Tracking No.:' until an empty line",
                    get_field_from = "1. DIV tag",
                    enabled = true,
                    start_delimiter_type = FieldStartsWithContinuesUntil.DelimiterType.text,
                    start_delimiter = "DHL Tracking No.:",
                    end_delimiter_type = FieldStartsWithContinuesUntil.DelimiterType.end_of_text,
                    trim_output = true,
                    test_input_text = Examples.example_3_text_3
                }
            }
        };

        #endregion HTML
    }
}
