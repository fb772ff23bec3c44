/*
 * WCF extension classes that write service activity to the console, each line prefixed with a
 * 24-hour time with microseconds in the invariant culture, such as "14:03:07.123456:".
 * ChannelErrorHandler logs exception messages when an error occurs, and MessageInspector logs each
 * incoming request and outgoing reply.
 */
using System;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.ServiceModel;
using System.Globalization;
using System.ServiceModel.Configuration;
namespace EmailParserBackend
{
    public class ShowChannelErrorsOnTheConsoleBehavior : IEndpointBehavior
    {
        public ShowChannelErrorsOnTheConsoleBehavior()
        {
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
         
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, System.ServiceModel.Dispatcher.ClientRuntime clientRuntime)
        {
          
        }

        // dit is de server tegenhanger niet gebruiken in client!
        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpoint_dispatcher)
        {
        }

        void Listener_Opened(object sender, EventArgs e)
        {
        }

        public void Validate(ServiceEndpoint endpoint)
        {
           
        }
    }


    public class ChannelErrorHandler : IErrorHandler
    {
        public ChannelErrorHandler()
        {
        }

        public bool HandleError(Exception error)
        {
            string curr_time = DateTime.Now.ToString("HH:mm:ss.ffffff", CultureInfo.InvariantCulture);
            Console.WriteLine(curr_time + ":" + error.Message);
            // Returning false tells WCF the error is not handled, so its default handling, such as
            // aborting the session and instance context, still applies.
            return false;
        }


        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            string curr_time = DateTime.Now.ToString("HH:mm:ss.ffffff", CultureInfo.InvariantCulture);
            // The fault message is left unchanged, so the client gets whatever fault WCF built for
            // this error.
            Console.WriteLine(curr_time + ":" + error.Message);
        }
    }


    public class MessageInspector : IDispatchMessageInspector
    {
        public MessageInspector()
        {
        }

        public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            string curr_time = DateTime.Now.ToString("HH:mm:ss.ffffff", CultureInfo.InvariantCulture);
            Console.WriteLine(curr_time + ":" + request.ToString());
            // The null return is the correlation state WCF passes to BeforeSendReply, which does
            // not use it.
            return null;
        }

        public void BeforeSendReply(ref Message reply, object correlationState)
        {
            string curr_time = DateTime.Now.ToString("HH:mm:ss.ffffff", CultureInfo.InvariantCulture);
            // Logs the reply just before it is sent, after the operation has run.
            Console.WriteLine(curr_time + ":" + reply.ToString());
        }
    }

}
