/*
 * Stand-in for the tool's web service: a SOAP 1.1 responder on HttpListener that answers the three
 * methods of the tool's SOAP client (namespace http://tempuri.org/, document/literal, wrapped).
 * GetLatestVersion names the latest tool version and the update URL given to the constructor.
 * Upload decodes the three base64 logs and stores them as uploads/<caseId>/tool.log, qbwin.log and
 * monitor.log in the store folder; an empty case ID is refused with error number 1. AddTrackingData
 * appends each record, as received, as one line of tracking.txt in the store folder. Every other
 * method gets a SOAP fault. Requests are answered one at a time on a thread of the listener's own.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;

namespace WebService
{
    /// <summary>
    /// Start opens the HttpListener and runs Serve on a background thread, which hands each
    /// received context to Answer. Stop closes the listener, so the pending GetContext throws and
    /// Serve returns, then joins that thread. Answer takes the method from the first element inside
    /// the SOAP Body and checks its namespace, reads parameters through Parameter, and wraps the
    /// outcome with Result or Fault inside Envelope. Any exception inside it, such as bad XML or
    /// bad base64, becomes a soap:Server fault with status 500.
    /// </summary>
    public class WebServiceStandIn
    {
        public const string SERVICE_NAMESPACE = "http://tempuri.org/";
        private const string SOAP_NAMESPACE = "http://schemas.xmlsoap.org/soap/envelope/";

        private readonly string m_StoreFolder;
        private readonly string m_LatestVersion;
        private readonly string m_UpdateURL;
        private readonly HttpListener m_Listener = new HttpListener();
        private Thread m_Thread;

        public WebServiceStandIn(string prefix, string storeFolder, string latestVersion, string updateURL)
        {
            m_Listener.Prefixes.Add(prefix);
            m_StoreFolder = storeFolder;
            m_LatestVersion = latestVersion ?? "";
            m_UpdateURL = updateURL ?? "";
        }

        public void Start()
        {
            m_Listener.Start();
            m_Thread = new Thread(Serve);
            m_Thread.IsBackground = true;
            m_Thread.Start();
        }

        public void Stop()
        {
            m_Listener.Close();
            m_Thread.Join();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = m_Listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("Request failed: " + ex.Message);
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string response;
            int status = 200;
            try
            {
                XmlDocument request = new XmlDocument();
                request.Load(context.Request.InputStream);
                XmlNamespaceManager names = new XmlNamespaceManager(request.NameTable);
                names.AddNamespace("soap", SOAP_NAMESPACE);
                XmlElement call = (XmlElement)request.SelectSingleNode("/soap:Envelope/soap:Body/*", names);
                string method = call == null ? "" : call.LocalName;
                if (call == null || call.NamespaceURI != SERVICE_NAMESPACE)
                {
                    response = Fault("soap:Client", "Unknown method: " + method);
                    status = 500;
                }
                else if (method == "GetLatestVersion")
                {
                    response = Result(method, 0, "<latestVersion>" + Escape(m_LatestVersion) + "</latestVersion>"
                        + "<updateURL>" + Escape(m_UpdateURL) + "</updateURL>");
                }
                else if (method == "Upload")
                {
                    int errorNum = Upload(Parameter(call, "caseId"), Parameter(call, "toolLog"),
                        Parameter(call, "qbwinLog"), Parameter(call, "monitorLog"));
                    response = Result(method, errorNum, "");
                }
                else if (method == "AddTrackingData")
                {
                    response = Result(method, AddTrackingData(Parameter(call, "trackingData")), "");
                }
                else
                {
                    response = Fault("soap:Client", "Unknown method: " + method);
                    status = 500;
                }
            }
            catch (Exception ex)
            {
                response = Fault("soap:Server", ex.Message);
                status = 500;
            }

            byte[] body = Encoding.UTF8.GetBytes(response);
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        private int Upload(string caseId, string toolLog, string qbwinLog, string monitorLog)
        {
            if (caseId.Length == 0)
            {
                return 1;
            }
            string folder = Path.Combine(Path.Combine(m_StoreFolder, "uploads"), caseId);
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, "tool.log"), Convert.FromBase64String(toolLog));
            File.WriteAllBytes(Path.Combine(folder, "qbwin.log"), Convert.FromBase64String(qbwinLog));
            File.WriteAllBytes(Path.Combine(folder, "monitor.log"), Convert.FromBase64String(monitorLog));
            return 0;
        }

        private int AddTrackingData(string trackingData)
        {
            Directory.CreateDirectory(m_StoreFolder);
            File.AppendAllText(Path.Combine(m_StoreFolder, "tracking.txt"), trackingData + "\n");
            return 0;
        }

        /// <summary>
        /// The text of the call's parameter element; "" when the client left it out (a null string).
        /// </summary>
        private static string Parameter(XmlElement call, string name)
        {
            XmlElement parameter = call[name, SERVICE_NAMESPACE];
            return parameter == null ? "" : parameter.InnerText;
        }

        private static string Result(string method, int result, string outParameters)
        {
            return Envelope("<" + method + "Response xmlns=\"" + SERVICE_NAMESPACE + "\">"
                + "<" + method + "Result>" + result + "</" + method + "Result>"
                + outParameters
                + "</" + method + "Response>");
        }

        private static string Fault(string code, string message)
        {
            return Envelope("<soap:Fault><faultcode>" + code + "</faultcode><faultstring>" + Escape(message)
                + "</faultstring></soap:Fault>");
        }

        private static string Envelope(string body)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>"
                + "<soap:Envelope xmlns:soap=\"" + SOAP_NAMESPACE + "\"><soap:Body>" + body + "</soap:Body></soap:Envelope>";
        }

        private static string Escape(string text)
        {
            return text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
        }
    }
}
