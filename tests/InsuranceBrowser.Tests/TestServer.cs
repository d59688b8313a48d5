using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml;

namespace InsuranceBrowser.Tests
{
    /// <summary>
    /// The outside world of a test run: one HttpListener on a free port that answers from per-test
    /// handlers and records every request. It is the platform at http://127.0.0.1:port/ (SOAP, portal)
    /// and, as the http_proxy of the run, every outside host (quote platform, insurer sites).
    /// </summary>
    public sealed class TestServer
    {
        public static readonly TestServer World = new TestServer();

        /// <summary>The VPN proxy an insurer's URL names; it records and answers as World does.</summary>
        public static readonly TestServer Vpn = new TestServer();

        private readonly HttpListener listener = new HttpListener();
        private readonly List<KeyValuePair<string, Func<Request, Reply>>> routes = new List<KeyValuePair<string, Func<Request, Reply>>>();
        private readonly List<Request> requests = new List<Request>();

        public readonly int Port;

        private TestServer()
        {
            Port = FreePort();
            // "+" so that proxied requests for other hosts are taken (a 127.0.0.1 prefix answers them 400).
            listener.Prefixes.Add("http://+:" + Port + "/");
            listener.Start();
            var thread = new Thread(Serve) { IsBackground = true, Name = "TestServer" };
            thread.Start();
        }

        /// <summary>A port nothing listens on now.</summary>
        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>http://127.0.0.1:port (no trailing slash).</summary>
        public string Url => "http://127.0.0.1:" + Port;

        /// <summary>The platform's SOAP endpoint, as Customize.ServerUrl holds it.</summary>
        public string SoapUrl => Url + "/CompClientService";

        public List<Request> Requests
        {
            get { lock (requests) return requests.ToList(); }
        }

        public void Reset()
        {
            lock (routes) routes.Clear();
            lock (requests) requests.Clear();
        }

        /// <summary>Answers the requests whose absolute URL (prefix "http...") or path starts with the prefix; later handlers win.</summary>
        public void On(string prefix, Func<Request, Reply> handler)
        {
            lock (routes) routes.Insert(0, new KeyValuePair<string, Func<Request, Reply>>(prefix, handler));
        }

        public void OnHtml(string prefix, string html) => On(prefix, r => Reply.Html(html));

        /// <summary>The platform's SOAP service: the answer gives reposecode and message for each call.</summary>
        public void OnSoap(Func<SoapCall, Tuple<int, string>> answer)
        {
            On("/CompClientService", r =>
            {
                SoapCall call = SoapCall.Parse(r.Body);
                Tuple<int, string> result = answer(call);
                string xml = "<S:Envelope xmlns:S=\"http://schemas.xmlsoap.org/soap/envelope/\"><S:Body>"
                    + "<ns2:" + call.Operation + "Response xmlns:ns2=\"" + SoapCall.Ns + "\"><return><message>"
                    + SecurityElement.Escape(result.Item2) + "</message><reposecode>" + result.Item1
                    + "</reposecode></return></ns2:" + call.Operation + "Response></S:Body></S:Envelope>";
                return new Reply { ContentType = "text/xml; charset=utf-8", Body = Encoding.UTF8.GetBytes(xml) };
            });
        }

        /// <summary>The SOAP calls received so far, in order.</summary>
        public List<SoapCall> SoapCalls =>
            Requests.Where(r => r.Path == "/CompClientService" && r.Method == "POST").Select(r => SoapCall.Parse(r.Body)).ToList();

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            HttpListenerRequest raw = context.Request;
            string body;
            using (var reader = new StreamReader(raw.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            // A proxied request carries the outside host in its absolute URL.
            string absolute = raw.RawUrl.StartsWith("http") ? raw.RawUrl : "http://" + raw.Headers["Host"] + raw.RawUrl;
            var request = new Request { Method = raw.HttpMethod, Url = new Uri(absolute), Body = body, Headers = raw.Headers };
            lock (requests) requests.Add(request);

            Func<Request, Reply> handler;
            lock (routes)
            {
                handler = routes.Where(x => x.Key.StartsWith("http")
                        ? request.Url.AbsoluteUri.StartsWith(x.Key, StringComparison.OrdinalIgnoreCase)
                        : request.Path.StartsWith(x.Key, StringComparison.OrdinalIgnoreCase))
                    .Select(x => x.Value).FirstOrDefault();
            }
            Reply reply;
            try
            {
                reply = handler != null ? handler(request) : new Reply { Status = 404, Body = Encoding.UTF8.GetBytes("not found") };
            }
            catch (Exception e)
            {
                reply = new Reply { Status = 500, Body = Encoding.UTF8.GetBytes(e.ToString()) };
            }
            try
            {
                HttpListenerResponse response = context.Response;
                response.StatusCode = reply.Status;
                response.ContentType = reply.ContentType;
                foreach (KeyValuePair<string, string> h in reply.Headers)
                    response.AppendHeader(h.Key, h.Value);
                response.ContentLength64 = reply.Body.Length;
                response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                response.Close();
            }
            catch (Exception)
            {
                // the client went away
            }
        }

        public sealed class Request
        {
            public string Method;
            public Uri Url;
            public string Body;
            public NameValueCollection Headers;

            public string Path => Url.AbsolutePath;
            public NameValueCollection Query => HttpUtility.ParseQueryString(Url.Query);
            public NameValueCollection Form => HttpUtility.ParseQueryString(Body ?? "");
        }

        public sealed class Reply
        {
            public int Status = 200;
            public string ContentType = "text/html; charset=utf-8";
            public byte[] Body = new byte[0];
            public List<KeyValuePair<string, string>> Headers = new List<KeyValuePair<string, string>>();

            public static Reply Html(string html) => new Reply { Body = Encoding.UTF8.GetBytes(html) };

            public static Reply Text(string text, string contentType = "text/plain; charset=utf-8") =>
                new Reply { ContentType = contentType, Body = Encoding.UTF8.GetBytes(text) };
        }

        /// <summary>One call to the platform's SOAP service: the operation and its argN parts in order.</summary>
        public sealed class SoapCall
        {
            public const string Ns = "http://webservice.platform.example/";

            public string Operation;
            public string[] Args;

            public static SoapCall Parse(string envelope)
            {
                var doc = new XmlDocument();
                doc.LoadXml(envelope);
                var ns = new XmlNamespaceManager(doc.NameTable);
                ns.AddNamespace("soap", "http://schemas.xmlsoap.org/soap/envelope/");
                XmlNode op = doc.SelectSingleNode("/soap:Envelope/soap:Body/*", ns);
                var args = new List<string>();
                for (int i = 0; op.SelectSingleNode("arg" + i) != null; i++)
                    args.Add(op.SelectSingleNode("arg" + i).InnerText);
                return new SoapCall { Operation = op.LocalName, Args = args.ToArray() };
            }
        }
    }
}
