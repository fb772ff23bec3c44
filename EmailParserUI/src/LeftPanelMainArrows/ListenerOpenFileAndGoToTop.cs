/*
 * Lets one UI instance per Windows session receive requests from later launches over a named pipe
 * whose name ends in the session id. The running instance calls InitializeListener once, which
 * stores two callbacks in static fields and starts an asynchronous wait. Each connection delivers
 * one text line, which HandlePipeConnection turns into either a settings-file load or a
 * bring-to-front before waiting again. A later launch calls SendLoadSettingsFile or SendShowOnTop,
 * which connect briefly and write that line; when no listener exists, they fail quietly.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Windows;


namespace EmailParserUI.LeftPanelMainArrows
{
    public static class ListenerOpenFileAndGoToTop
    {
        public delegate void LoadSettingsFileMessageReceived(string path);
        public delegate void ShowOnTopMessageReceived();

        public static LoadSettingsFileMessageReceived callback_load_settings;
        public static ShowOnTopMessageReceived callback_show_on_top;

        /// <summary>
        /// The single server stream for this process, reused for every client through Disconnect
        /// and a new wait.
        /// </summary>
        static NamedPipeServerStream listening_pipe = null;
       

        public static void InitializeListener(LoadSettingsFileMessageReceived callback_load_settings_param, ShowOnTopMessageReceived callback_show_on_top_param,
                                              Window application_main_window_param)
        {
            callback_load_settings = callback_load_settings_param;
            callback_show_on_top = callback_show_on_top_param;

            string sessionId = Process.GetCurrentProcess().SessionId.ToString();

            // maxNumberOfServerInstances is 1, so while this server exists, another attempt to
            // create a server under the same name fails.
            listening_pipe = new NamedPipeServerStream("EmailParserServerPipe" + sessionId, PipeDirection.In, 1,
                PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
            // The callback runs on a thread-pool thread, not the WPF dispatcher thread, so both
            // callbacks are invoked off the UI thread.
            listening_pipe.BeginWaitForConnection(HandlePipeConnection, listening_pipe);
        }

        private static void HandlePipeConnection(IAsyncResult result)
        {
            try
            {
                listening_pipe.EndWaitForConnection(result);

                if (listening_pipe.IsConnected)
                {
                    // The reader is not disposed, because disposing it would close the pipe, which
                    // must stay open for the next client.
                    StreamReader reader = new StreamReader(listening_pipe);

                    // ReadLine waits for the newline the sender writes. An empty line, or text
                    // that is not an existing file path (resolved against this process's working
                    // directory), falls through to show-on-top. For example, SendShowOnTop writes
                    // "", which reads back as an empty string.
                    string message = reader.ReadLine();

                    // check if it's to open settings file or to go to top
                    if (message != null && message.Length > 0 && File.Exists(message))
                    {
                        callback_load_settings(message);
                    }
                    else
                    {
                        callback_show_on_top();
                    }

                    // Disconnect frees the single instance so the BeginWaitForConnection below can
                    // accept the next launch.
                    listening_pipe.Disconnect();
                }

                var newResult = listening_pipe.BeginWaitForConnection(HandlePipeConnection, listening_pipe);
            }

            catch
            {
            }
        }


        public static void SendLoadSettingsFile(string settings_file_path)
        {
            try
            {
                string sessionId = Process.GetCurrentProcess().SessionId.ToString();  // get the sessionId of the calling process, since it must be logged in the same session (on annother session the other process
                                                                                     // would not find the pipe server)

                var pipe = new NamedPipeClientStream(".", "EmailParserServerPipe" + sessionId, PipeDirection.Out);

                // Connect throws TimeoutException after 200 ms when no instance is listening, and
                // the empty catch turns that into a no-op.
                pipe.Connect(200); // timeout 200ms
                StreamWriter writer = new StreamWriter(pipe);
                // WriteLine adds the newline that the listener's ReadLine needs before it returns.
                writer.WriteLine(settings_file_path);
                writer.Flush();
                pipe.Close();
            }

            catch {     }
        }

        public static void SendShowOnTop()
        {
            try
            {
                string sessionId = Process.GetCurrentProcess().SessionId.ToString(); // get the sessionId of the calling process, since it must be logged in the same session (on annother session the other process
                                                                                     // would not find the pipe server)
                var pipe = new NamedPipeClientStream(".", "EmailParserServerPipe" + sessionId, PipeDirection.Out, PipeOptions.Asynchronous);
                pipe.Connect(200); // timeout 200ms



                StreamWriter writer = new StreamWriter(pipe);
                // An empty line is never an existing file, so the listener takes the show-on-top
                // branch.
                writer.WriteLine("");
                writer.Flush();
                pipe.Close();
            }



            catch {    }
        }
    }
}
