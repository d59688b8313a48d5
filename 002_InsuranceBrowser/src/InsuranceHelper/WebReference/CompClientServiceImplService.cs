/*
 * A SOAP client for the platform, built on SoapHttpClientProtocol. The constructor fixes the
 * endpoint URL once. Each operation packs its arguments into Invoke under the operation name, and
 * the attributes send them as unqualified elements arg0, arg1 and so on, by position. The reply's
 * "return" element is read into commonResponse. The calls are synchronous and block the calling
 * thread until the platform answers or the request fails.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace InsuranceHelper.WebReference
{
    /// <summary>
    /// 平台 SOAP 服务 (document/literal, wrapped; parts arg0..argN unqualified).
    /// </summary>
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "CompClientServiceImplServiceSoapBinding", Namespace = CompClientServiceImplService.Namespace)]
    public class CompClientServiceImplService : SoapHttpClientProtocol
    {
        /// <summary>
        /// The request wrappers, the responses and commonResponse all use this namespace, so
        /// changing it changes the XML that is sent and the XML that is expected back.
        /// </summary>
        public const string Namespace = "http://webservice.platform.example/";

        public CompClientServiceImplService()
        {
            Database.Customize customize = MyApplication.CustomizeInfo;
            // If CustomizeInfo is missing or its ServerUrl is null or empty, the local address on
            // port 18090 is used; a later change to ServerUrl needs a new instance.
            this.Url = customize != null && !string.IsNullOrEmpty(customize.ServerUrl)
                ? customize.ServerUrl
                : "http://127.0.0.1:18090/CompClientService";
        }

        /// <summary>
        /// 上传一张保单.
        /// </summary>
        [SoapDocumentMethod("", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = XmlSchemaForm.Unqualified)]
        public commonResponse save(
            [XmlElement("arg0", Form = XmlSchemaForm.Unqualified)] string webData,
            [XmlElement("arg1", Form = XmlSchemaForm.Unqualified)] string html,
            [XmlElement("arg2", Form = XmlSchemaForm.Unqualified)] string baoDanInfoExtJson)
        {
            // The array order must follow the parameters, which map to arg0..arg2 by position;
            // SOAP faults and transport errors surface as exceptions, not as a commonResponse.
            object[] results = this.Invoke("save", new object[] { webData, html, baoDanInfoExtJson });
            return (commonResponse)results[0];
        }

        /// <summary>
        /// 共保上传: the commercial ("0") policy first, then the compulsory one.
        /// </summary>
        [SoapDocumentMethod("", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = XmlSchemaForm.Unqualified)]
        public commonResponse saveMore(
            [XmlElement("arg0", Form = XmlSchemaForm.Unqualified)] string webData0,
            [XmlElement("arg1", Form = XmlSchemaForm.Unqualified)] string webData1,
            [XmlElement("arg2", Form = XmlSchemaForm.Unqualified)] string html0,
            [XmlElement("arg3", Form = XmlSchemaForm.Unqualified)] string html1,
            [XmlElement("arg4", Form = XmlSchemaForm.Unqualified)] string baoDanInfoExtJson)
        {
            // The pairs are interleaved: arg0 and arg1 are the two webData, arg2 and arg3 the two
            // html, with the 0 of each pair the commercial policy.
            object[] results = this.Invoke("saveMore", new object[] { webData0, webData1, html0, html1, baoDanInfoExtJson });
            return (commonResponse)results[0];
        }

        /// <summary>
        /// 修改账号的工号和密码.
        /// </summary>
        [SoapDocumentMethod("", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = XmlSchemaForm.Unqualified)]
        public commonResponse updateAccount(
            [XmlElement("arg0", Form = XmlSchemaForm.Unqualified)] string accId,
            [XmlElement("arg1", Form = XmlSchemaForm.Unqualified)] string userName,
            [XmlElement("arg2", Form = XmlSchemaForm.Unqualified)] string password)
        {
            object[] results = this.Invoke("updateAccount", new object[] { accId, userName, password });
            return (commonResponse)results[0];
        }
    }

    /// <summary>
    /// 平台的应答: reposecode 1 成功, 0 失败 (message says why).
    /// </summary>
    [XmlType(Namespace = CompClientServiceImplService.Namespace)]
    public class commonResponse
    {
        /// <summary>
        /// The element names come from the property names, so renaming a property stops it binding.
        /// </summary>
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string message { get; set; }

        /// <summary>
        /// If the element is absent, the value stays 0, which reads as failure.
        /// </summary>
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public int reposecode { get; set; }
    }
}
