// Stands in for the PDA data web service (PDAService.asmx, SOAP 1.1) that PDADemo's
// PDAService proxy calls: UploadScanForm, DownloadSysUser, GetIntallPatch, GetServerSyncTime.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;

namespace PDAServiceStub
{
    /// <summary>
    /// Answers SOAP calls over HttpListener on a background thread: a request whose path ends in
    /// /PDAService.asmx is dispatched on the local name of the first service-namespace element in
    /// its Body, and any other path gets a 404 with no body. Replies come from files in the data
    /// folder: users.txt, uploads.txt, and the highest-versioned .cab in patch, which is sent
    /// gzipped and in base64 only when it is newer than clientVer, with "N" sent otherwise. Reply
    /// builds the whole envelope in memory before it sets the status, so an exception in Answer,
    /// such as an unknown call, still becomes a 500 soap:Fault. Stop closes the listener, and that
    /// ends the loop.
    /// </summary>
    public class PDAServiceHost
    {
        private const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string ServiceNs = "http://tempuri.org/";

        private HttpListener listener;
        private Thread thread;
        private string dataDir;

        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:18080/";
            string dataDir = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");

            new PDAServiceHost().Start(prefix, dataDir);
            Console.WriteLine("PDAService listening on {0}PDAService.asmx, data in {1}", prefix, dataDir);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start(string prefix, string dataDir)
        {
            this.dataDir = dataDir;
            listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            thread = new Thread(Listen);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            listener.Close();
            thread.Join();
        }

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return; // listener closed
                }

                string method = "?";
                try
                {
                    if (!context.Request.Url.AbsolutePath.EndsWith("/PDAService.asmx", StringComparison.OrdinalIgnoreCase))
                    {
                        context.Response.StatusCode = 404;
                    }
                    else
                    {
                        XmlDocument request = new XmlDocument();
                        request.Load(context.Request.InputStream);
                        XmlNamespaceManager ns = new XmlNamespaceManager(request.NameTable);
                        ns.AddNamespace("soap", SoapNs);
                        ns.AddNamespace("t", ServiceNs);
                        XmlElement call = (XmlElement)request.SelectSingleNode("/soap:Envelope/soap:Body/t:*", ns);
                        if (call == null)
                        {
                            throw new InvalidOperationException("No call in the SOAP body");
                        }
                        method = call.LocalName;
                        Reply(context.Response, 200, w => Answer(method, call, ns, w));
                    }
                }
                catch (Exception ex)
                {
                    Reply(context.Response, 500, w => Fault(ex.Message, w));
                }
                Console.WriteLine("{0:yyyy-MM-dd HH:mm:ss} {1} {2} {3}", DateTime.Now, context.Request.Url.AbsolutePath, method, context.Response.StatusCode);
                context.Response.Close();
            }
        }

        private void Answer(string method, XmlElement call, XmlNamespaceManager ns, XmlWriter w)
        {
            w.WriteStartElement(method + "Response", ServiceNs);
            switch (method)
            {
                case "UploadScanForm":
                    StringBuilder lines = new StringBuilder();
                    foreach (XmlNode form in call.SelectNodes("t:scanForms/t:ScanFormEntity", ns))
                    {
                        lines.AppendFormat("{0},{1},{2}\n", Text(form, "t:Barcode", ns), Text(form, "t:UserID", ns), Text(form, "t:ScanDate", ns));
                    }
                    File.AppendAllText(Path.Combine(dataDir, "uploads.txt"), lines.ToString());
                    w.WriteElementString("UploadScanFormResult", ServiceNs, "true");
                    break;

                case "DownloadSysUser":
                    w.WriteStartElement("DownloadSysUserResult", ServiceNs);
                    foreach (string line in File.ReadAllLines(Path.Combine(dataDir, "users.txt")))
                    {
                        string[] user = line.Trim().Split(',');
                        if (user.Length < 2 || user[0].StartsWith("#"))
                        {
                            continue;
                        }
                        w.WriteStartElement("SysUserEntity", ServiceNs);
                        w.WriteElementString("UserID", ServiceNs, user[0]);
                        w.WriteElementString("Password", ServiceNs, user[1]);
                        w.WriteEndElement();
                    }
                    w.WriteEndElement();
                    break;

                case "GetIntallPatch":
                    Version clientVer = new Version(Text(call, "t:clientVer", ns));
                    string patch = NewestPatch();
                    if (patch != null && new Version(Path.GetFileNameWithoutExtension(patch)) > clientVer)
                    {
                        w.WriteElementString("GetIntallPatchResult", ServiceNs, Convert.ToBase64String(Compress(File.ReadAllBytes(patch))));
                        w.WriteElementString("serverVer", ServiceNs, Path.GetFileNameWithoutExtension(patch));
                    }
                    else
                    {
                        w.WriteElementString("serverVer", ServiceNs, "N");
                    }
                    break;

                case "GetServerSyncTime":
                    w.WriteElementString("GetServerSyncTimeResult", ServiceNs, XmlConvert.ToString(DateTime.Now, XmlDateTimeSerializationMode.Local));
                    break;

                default:
                    throw new InvalidOperationException("Unknown call: " + method);
            }
            w.WriteEndElement();
        }

        private string NewestPatch()
        {
            string newest = null;
            Version newestVer = null;
            string dir = Path.Combine(dataDir, "patch");
            if (!Directory.Exists(dir))
            {
                return null;
            }
            foreach (string file in Directory.GetFiles(dir, "*.cab"))
            {
                Version ver;
                if (Version.TryParse(Path.GetFileNameWithoutExtension(file), out ver) && (newestVer == null || ver > newestVer))
                {
                    newest = file;
                    newestVer = ver;
                }
            }
            return newest;
        }

        private static byte[] Compress(byte[] data)
        {
            MemoryStream output = new MemoryStream();
            using (GZipStream zip = new GZipStream(output, CompressionMode.Compress))
            {
                zip.Write(data, 0, data.Length);
            }
            return output.ToArray();
        }

        private static string Text(XmlNode node, string path, XmlNamespaceManager ns)
        {
            XmlNode child = node.SelectSingleNode(path, ns);
            return child == null ? "" : child.InnerText;
        }

        private static void Fault(string message, XmlWriter w)
        {
            w.WriteStartElement("soap", "Fault", SoapNs);
            w.WriteElementString("faultcode", "soap:Server");
            w.WriteElementString("faultstring", message);
            w.WriteEndElement();
        }

        private static void Reply(HttpListenerResponse response, int status, Action<XmlWriter> body)
        {
            MemoryStream buffer = new MemoryStream();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = new UTF8Encoding(false);
            using (XmlWriter w = XmlWriter.Create(buffer, settings))
            {
                w.WriteStartElement("soap", "Envelope", SoapNs);
                w.WriteStartElement("soap", "Body", SoapNs);
                body(w);
                w.WriteEndElement();
                w.WriteEndElement();
            }
            response.StatusCode = status;
            response.ContentType = "text/xml; charset=utf-8";
            response.ContentLength64 = buffer.Length;
            response.OutputStream.Write(buffer.ToArray(), 0, (int)buffer.Length);
        }
    }
}
