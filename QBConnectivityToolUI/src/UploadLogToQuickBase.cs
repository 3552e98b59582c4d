/*
 * Client of the tool's web service, in the form a web reference generates: a SOAP proxy whose
 * address is the UploadLogToQuickBaseUrl setting of the program's config file. The service names
 * the latest tool version, takes the uploaded logs under a case ID, and stores usage records.
 */
using System.Configuration;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

namespace QBConnectivityToolUI.UploadLogToQuickBase
{
    [WebServiceBinding(Name = "UploadLogToQuickBaseSoap", Namespace = UploadLogToQuickBase.SERVICE_NAMESPACE)]
    public class UploadLogToQuickBase : SoapHttpClientProtocol
    {
        public const string SERVICE_NAMESPACE = "http://tempuri.org/";
        private static readonly string s_ServiceUrl;

        /// <summary>
        /// The address is read once, before the SOAP base class first runs: under Mono that
        /// switches the process to System.Web's configuration, which reads the config file of the
        /// entry program only, not the one of the application domain (a test runner's).
        /// </summary>
        static UploadLogToQuickBase()
        {
            s_ServiceUrl = ConfigurationManager.AppSettings["UploadLogToQuickBaseUrl"];
        }

        public UploadLogToQuickBase()
        {
            this.Url = s_ServiceUrl;
        }

        [SoapDocumentMethod(SERVICE_NAMESPACE + "GetLatestVersion", RequestNamespace = SERVICE_NAMESPACE, ResponseNamespace = SERVICE_NAMESPACE,
            Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public int GetLatestVersion(out string latestVersion, out string updateURL)
        {
            object[] results = this.Invoke("GetLatestVersion", new object[0]);
            latestVersion = (string)results[1];
            updateURL = (string)results[2];
            return (int)results[0];
        }

        [SoapDocumentMethod(SERVICE_NAMESPACE + "Upload", RequestNamespace = SERVICE_NAMESPACE, ResponseNamespace = SERVICE_NAMESPACE,
            Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public int Upload(string caseId, string toolLog, string qbwinLog, string monitorLog)
        {
            object[] results = this.Invoke("Upload", new object[] { caseId, toolLog, qbwinLog, monitorLog });
            return (int)results[0];
        }

        [SoapDocumentMethod(SERVICE_NAMESPACE + "AddTrackingData", RequestNamespace = SERVICE_NAMESPACE, ResponseNamespace = SERVICE_NAMESPACE,
            Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public int AddTrackingData(string trackingData)
        {
            object[] results = this.Invoke("AddTrackingData", new object[] { trackingData });
            return (int)results[0];
        }
    }
}
