/*
 * Base class for script-supplied parsers: ExtractTextFrom returns strings pulled from input text,
 * and Print sends text to general output, discarding the result.
 */
using EmailParserBackend.Parsers;
using System.Collections.Generic;

namespace EmailParserBackend.ScriptingInterface
{
    public abstract class ScriptBasedParser
    {
        public abstract List<string> ExtractTextFrom(string input_text);

        public void Print(string message)
        {
            Static.OutputHandler.SendMessage(message, Static.OutputHandler.MessageType.general);
        }
    }
}
