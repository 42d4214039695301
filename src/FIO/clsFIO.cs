/*
 * Reads files and tests whether they exist, either on the local file system or through a SOAP 1.1
 * service whose URL the constructor fixes. Exists and Read branch on bServer: locally they call
 * File directly; otherwise they pass their own method name and the file name to CallService, which
 * posts the envelope and returns the text of the matching Result element, and they then convert
 * that text as an XML boolean or as Base64. m_sLastError is set only on failure and never cleared,
 * so LastError describes a call only when that call returned 1.
 */
using System;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Xml;

namespace FIO
{
    /// <summary>
    /// Client of the FIO web service (SOAP 1.1 over HttpWebRequest). Every method returns 0 on
    /// success and 1 on failure, with the reason in LastError. bServer false uses the device's own
    /// file of that name instead of the service.
    /// </summary>
    public class clsFIO
    {
        /// <summary>
        /// Used for the SOAPAction header, the request element's xmlns and the namespace of the
        /// Result lookup, so all three agree.
        /// </summary>
        private const string NAMESPACE = "http://tempuri.org/";
        private string m_sURL = "";
        private string m_sLastError = "";
        public clsFIO(string sURL)
        {
            m_sURL = sURL;
        }
        public string LastError()
        {
            return m_sLastError;
        }
        public int Exists(bool bServer, string sFileName, ref bool bExists)
        {
            string sResult = "";
            try
            {
                if (!bServer)
                {
                    bExists = File.Exists(sFileName);
                    return 0;
                }
                if (CallService("Exists", sFileName, ref sResult) != 0)
                {
                    return 1;
                }
                // XmlConvert.ToBoolean accepts only true, false, 1 and 0; any other text throws
                // and is reported by the catch.
                bExists = XmlConvert.ToBoolean(sResult);
            }
            catch (Exception ex)
            {
                m_sLastError = "Error (clsFIO.Exists): " + ex.Message;
                return 1;
            }
            return 0;
        }
        public int Read(bool bServer, string sFileName, ref byte[] abData)
        {
            string sResult = "";
            try
            {
                if (!bServer)
                {
                    // A missing or unreadable local file throws here, so the method returns 1
                    // instead of an empty array.
                    abData = File.ReadAllBytes(sFileName);
                    return 0;
                }
                if (CallService("Read", sFileName, ref sResult) != 0)
                {
                    return 1;
                }
                abData = Convert.FromBase64String(sResult);
            }
            catch (Exception ex)
            {
                m_sLastError = "Error (clsFIO.Read): " + ex.Message;
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// Posts one SOAP call and returns the text of its METHODResult element. A SOAP Fault's
        /// faultstring becomes the last error.
        /// </summary>
        private int CallService(string sMethod, string sFileName, ref string sResult)
        {
            string sXml;
            try
            {
                HttpWebRequest oRequest = (HttpWebRequest)WebRequest.Create(m_sURL);
                oRequest.Method = "POST";
                oRequest.ContentType = "text/xml; charset=utf-8";
                oRequest.Headers.Add("SOAPAction", "\"" + NAMESPACE + sMethod + "\"");
                // SecurityElement.Escape keeps a name such as a&b.txt from breaking the XML;
                // sMethod is inserted as it is and must be a valid element name.
                byte[] abBody = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>"
                    + "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                    + "<" + sMethod + " xmlns=\"" + NAMESPACE + "\"><sFileName>" + SecurityElement.Escape(sFileName) + "</sFileName></" + sMethod + ">"
                    + "</soap:Body></soap:Envelope>");
                using (Stream oStream = oRequest.GetRequestStream())
                {
                    oStream.Write(abBody, 0, abBody.Length);
                }
                // A fault normally arrives with HTTP 500, which makes GetResponse throw; its body
                // is still read so that the faultstring below can be reported. Failures without a
                // response, such as no connection, go to the outer catch.
                try
                {
                    using (WebResponse oResponse = oRequest.GetResponse())
                    using (StreamReader oReader = new StreamReader(oResponse.GetResponseStream()))
                    {
                        sXml = oReader.ReadToEnd();
                    }
                }
                catch (WebException ex) when (ex.Response != null)
                {
                    using (StreamReader oReader = new StreamReader(ex.Response.GetResponseStream()))
                    {
                        sXml = oReader.ReadToEnd();
                    }
                }
                XmlDocument oDoc = new XmlDocument();
                oDoc.LoadXml(sXml);
                XmlNodeList oFault = oDoc.GetElementsByTagName("faultstring");
                if (oFault.Count > 0)
                {
                    m_sLastError = oFault[0].InnerText;
                    return 1;
                }
                // For Read this takes the first ReadResult element in NAMESPACE; if there is none,
                // the indexer gives null and the exception's message becomes the error.
                sResult = oDoc.GetElementsByTagName(sMethod + "Result", NAMESPACE)[0].InnerText;
            }
            catch (Exception ex)
            {
                m_sLastError = "Error (clsFIO." + sMethod + "): " + ex.Message;
                return 1;
            }
            return 0;
        }
    }
}
