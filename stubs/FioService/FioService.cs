// Replacement of the FIO web service (fio.asmx): answers the SOAP 1.1 calls Exists and Read for
// the files of one folder, as an ASMX service speaks them; a failure is a SOAP Fault with HTTP 500.
using System;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;

namespace FioService
{
    public class Service
    {
        const string NAMESPACE = "http://tempuri.org/";
        string m_sFolder;
        HttpListener m_oListener = new HttpListener();

        public Service(string sFolder, string sPrefix)
        {
            m_sFolder = sFolder;
            m_oListener.Prefixes.Add(sPrefix);
            m_oListener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            m_oListener.Close();
        }

        void Serve()
        {
            while (m_oListener.IsListening)
            {
                HttpListenerContext oContext;
                try
                {
                    oContext = m_oListener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                string sBody;
                int iStatus = 200;
                try
                {
                    XmlDocument oDoc = new XmlDocument();
                    oDoc.Load(oContext.Request.InputStream);
                    // The call is chosen by the first element inside the SOAP Body, and the
                    // SOAPAction header is never read, unlike an ASMX service, which by default
                    // routes a request by its SOAPAction header.
                    XmlElement oCall = (XmlElement)oDoc.GetElementsByTagName("Body", "http://schemas.xmlsoap.org/soap/envelope/")[0].FirstChild;
                    string sFile = Path.Combine(m_sFolder, oCall["sFileName", NAMESPACE].InnerText);
                    string sResult;
                    switch (oCall.LocalName)
                    {
                        case "Exists": sResult = File.Exists(sFile) ? "true" : "false"; break;
                        case "Read": sResult = Convert.ToBase64String(File.ReadAllBytes(sFile)); break;
                        default: throw new InvalidOperationException("Unknown method: " + oCall.LocalName);
                    }
                    sBody = "<" + oCall.LocalName + "Response xmlns=\"" + NAMESPACE + "\"><" + oCall.LocalName + "Result>" + sResult
                        + "</" + oCall.LocalName + "Result></" + oCall.LocalName + "Response>";
                }
                catch (Exception ex)
                {
                    iStatus = 500;
                    sBody = "<soap:Fault><faultcode>soap:Server</faultcode><faultstring>" + SecurityElement.Escape(ex.Message) + "</faultstring></soap:Fault>";
                }
                byte[] abAnswer = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                    + sBody + "</soap:Body></soap:Envelope>");
                oContext.Response.StatusCode = iStatus;
                oContext.Response.ContentType = "text/xml; charset=utf-8";
                oContext.Response.OutputStream.Write(abAnswer, 0, abAnswer.Length);
                oContext.Response.Close();
            }
        }

        static void Main(string[] args)
        {
            string sPrefix = args.Length > 1 ? args[1] : "http://127.0.0.1:8085/fio/";
            new Service(args[0], sPrefix);
            Console.WriteLine("serving " + Path.GetFullPath(args[0]) + " at " + sPrefix);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
