/*
 * Acts as the client proxy for the PDA data service. Each method sends a SOAP request through
 * SoapHttpClientProtocol.Invoke under the operation's name and casts the first returned element to
 * its result type. ScanFormEntity and SysUserEntity are the XML shapes exchanged, serialized from
 * their public fields in the service namespace.
 */
using System;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Web.Services.Description;
using System.Xml.Serialization;

namespace PDADemo.PDAService
{
    /// <summary>
    /// Web reference proxy of the PDA data service (SOAP 1.1, document/literal).
    /// </summary>
    [WebServiceBinding(Name = "PDAServiceSoap", Namespace = "http://tempuri.org/")]
    public class PDAService : SoapHttpClientProtocol
    {
        public PDAService()
        {
            // This is a fixed default endpoint; the Url property can be changed on an instance
            // before calling.
            this.Url = "http://127.0.0.1:18080/PDAService.asmx";
        }

        [SoapDocumentMethod("http://tempuri.org/UploadScanForm", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool UploadScanForm(ScanFormEntity[] scanForms)
        {
            object[] results = this.Invoke("UploadScanForm", new object[] { scanForms });
            // ScanForm uses this boolean reply to decide whether rows are marked uploaded.
            return (bool)results[0];
        }

        [SoapDocumentMethod("http://tempuri.org/DownloadSysUser", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public SysUserEntity[] DownloadSysUser()
        {
            object[] results = this.Invoke("DownloadSysUser", new object[0]);
            return (SysUserEntity[])results[0];
        }

        [SoapDocumentMethod("http://tempuri.org/GetIntallPatch", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(DataType = "base64Binary")]
        public byte[] GetIntallPatch(string clientVer, ref string serverVer)
        {
            // serverVer goes out with the request and is replaced by the reply's second element;
            // element 0 is the patch, decoded from base64 into bytes.
            object[] results = this.Invoke("GetIntallPatch", new object[] { clientVer, serverVer });
            serverVer = (string)results[1];
            return (byte[])results[0];
        }

        [SoapDocumentMethod("http://tempuri.org/GetServerSyncTime", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DateTime GetServerSyncTime()
        {
            object[] results = this.Invoke("GetServerSyncTime", new object[0]);
            return (DateTime)results[0];
        }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public class ScanFormEntity
    {
        public string Barcode;
        public string UserID;
        /// <summary>
        /// The date is carried as text; ScanForm fills it in yyyy-MM-dd HH:mm:ss form.
        /// </summary>
        public string ScanDate;
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public class SysUserEntity
    {
        public string UserID;
        public string Password;
    }
}
