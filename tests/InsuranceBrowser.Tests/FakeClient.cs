/*
 * Hosts, in this process, a WCF service for the IClientService contract that answers each call
 * from the public fields a test sets, and records the calls in the order they arrive. A test calls
 * Reset, then SignIn or sets the fields itself, optionally calls FillMyApplication, runs the code
 * under test and then reads Calls. The service is opened the first time Instance is touched: first
 * at WcfServer.Address, or else on a free port, with WcfServer's private factory pointed at that
 * port by reflection. WCF may run calls on several threads at once, and only the call list is
 * locked. With Down set, each logged call is recorded first and then throws.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.ServiceModel;
using InsuranceHelper;
using InsuranceHelper.Database;
using InsuranceHelper.WebReference;

namespace InsuranceBrowser.Tests
{
    /// <summary>
    /// The login client: the WcfServer contract hosted in-process at WcfServer.Address, answering
    /// from the fields below and recording each call.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple,
        UseSynchronizationContext = false, IncludeExceptionDetailInFaults = true)]
    public sealed class FakeClient : IClientService
    {
        /// <summary>
        /// The one instance, and the service host with it, is created on the first use of
        /// FakeClient and lives for the rest of the process. ServiceHost is given this object,
        /// which WCF accepts only with InstanceContextMode.Single.
        /// </summary>
        public static readonly FakeClient Instance = new FakeClient();

        /// <summary>
        /// Locked on itself because concurrent WCF calls add to it while a test may be reading it.
        /// </summary>
        private readonly List<string> calls = new List<string>();

        public ManInfo User;
        public Customize Settings;
        public InsCompInfo Company;
        public compAndChannelResponse[] Companies;
        /// <summary>Zero: the client is not running.</summary>
        public IntPtr ClientHandle;
        /// <summary>
        /// Written by SaveInsuranceBrowserHandle and returned by GetInsuranceBrowserHandle, so a
        /// save followed by a get gives back the same handle.
        /// </summary>
        public IntPtr BrowserHandle;
        /// <summary>
        /// Returned unchanged by ChooseCompany. Reset sets it to an empty dictionary, not to null.
        /// </summary>
        public Dictionary<string, string> Chosen;
        /// <summary>Every call fails, as a faulting client's do.</summary>
        public bool Down;

        private FakeClient()
        {
            try
            {
                Host(WcfServer.Address);
            }
            catch (Exception)
            {
                // A developer's login client stand-in holds the port: serve on a free one and give
                // WcfServer a factory for it (GetSevice keeps the factory it finds).
                string address = "http://127.0.0.1:" + TestServer.FreePort() + "/InsuranceClientX";
                // The fallback endpoint uses the same binding, so clients made by the replaced
                // factory can talk to it. If the field named "factory" does not exist, GetField
                // returns null and the SetValue call throws.
                Host(address);
                typeof(WcfServer).GetField("factory", BindingFlags.Static | BindingFlags.NonPublic)
                    .SetValue(null, new ChannelFactory<IClientService>(WcfServer.CreateBinding(), new EndpointAddress(address)));
            }
        }

        private void Host(string address)
        {
            var host = new ServiceHost(this);
            BasicHttpBinding binding = WcfServer.CreateBinding();
            binding.HostNameComparisonMode = HostNameComparisonMode.Exact;
            host.AddServiceEndpoint(typeof(IClientService), binding, address);
            host.Open();
        }

        /// <summary>Every call as "Name(args)", in order.</summary>
        public List<string> Calls
        {
            // Returns a copy taken under the lock, so a test can enumerate it while calls are
            // still arriving.
            get { lock (calls) return new List<string>(calls); }
        }

        public void Reset()
        {
            lock (calls) calls.Clear();
            User = null;
            Settings = null;
            Company = null;
            Companies = null;
            ClientHandle = IntPtr.Zero;
            BrowserHandle = IntPtr.Zero;
            Chosen = new Dictionary<string, string>();
            Down = false;
        }

        /// <summary>
        /// Signed in as 张三 (m007) of company C001 whose platform is the test server, with one
        /// insurer per client code (ids 1, 2, ...).
        /// </summary>
        public void SignIn(params string[] clientCodes)
        {
            // Any nonzero value means a running client. Zero means none.
            ClientHandle = (IntPtr)4242;
            User = new ManInfo { manId = 7, manNo = "m007", name = "张三", password = "pw-7", deptId = 3 };
            Settings = new Customize { CompCode = "C001", Version = "2.1.0", ServerUrl = TestServer.World.SoapUrl };
            var list = new List<compAndChannelResponse>();
            // Ids start at 1. For example, SignIn("pa", "tpy") gives company 1 with code "pa",
            // channel 10, URL "u1" and account "a1", and company 2 with channel 20, URL "u2" and
            // account "a2".
            for (int i = 0; i < clientCodes.Length; i++)
                list.Add(Insurer(i + 1, clientCodes[i]));
            Companies = list.ToArray();
        }

        /// <summary>Insurer "保险{id}", channel 10*id "渠道{id}"; by default one URL "u{id}" with account "a{id}".</summary>
        public static compAndChannelResponse Insurer(int id, string clientCode, params insurDetailInfo[] details)
        {
            if (details.Length == 0)
                details = new[] { Detail("u" + id, clientCode, "a" + id) };
            return new compAndChannelResponse
            {
                compId = id, compName = "保险" + id, iconCode = clientCode,
                hasYsNo = "0", hasFpNo = "0", hasBkNo = "0", hasBzNo = "0", itemMatchType = "0",
                channelList = new[] { new channelResponse { channelId = 10 * id, channelName = "渠道" + id, detail = details } }
            };
        }

        /// <summary>One URL-and-account row: App.Site(clientCode) + "login?u=" + urlId, user "user-{accId}", password "pwd-{accId}".</summary>
        public static insurDetailInfo Detail(string urlId, string clientCode, string accId, string proxyIp = null, string port = null)
        {
            // A null accId gives a row with a URL but no account name, user name or password.
            return new insurDetailInfo
            {
                id = urlId, urlName = "网址" + urlId, compUrls = App.Site(clientCode) + "login?u=" + urlId,
                clientCode = clientCode, proxyIp = proxyIp, port = port, accId = accId, macAddr = "",
                accountName = accId == null ? null : "账号" + accId,
                username = accId == null ? null : "user-" + accId,
                password = accId == null ? null : "pwd-" + accId
            };
        }

        /// <summary>MyApplication as MainForm's start fills it from this client.</summary>
        public void FillMyApplication()
        {
            MyApplication.UserInfo = User;
            MyApplication.CustomizeInfo = Settings;
            MyApplication.CompAndChannelResponse = Companies;
        }

        /// <summary>
        /// The call is added before Down is checked, so a failed call still shows up in Calls.
        /// </summary>
        private T Log<T>(string call, T result)
        {
            lock (calls) calls.Add(call);
            if (Down)
                throw new InvalidOperationException("登录客户端故障");
            return result;
        }

        public IntPtr GetClientHandle() => Log("GetClientHandle()", ClientHandle);
        public compAndChannelResponse[] GetCompAndChannelResponse() => Log("GetCompAndChannelResponse()", Companies);
        public IntPtr GetInsuranceBrowserHandle() => Log("GetInsuranceBrowserHandle()", BrowserHandle);
        /// <summary>
        /// The handle is stored only after Log returns, so with Down set, BrowserHandle keeps its
        /// old value.
        /// </summary>
        public void SaveInsuranceBrowserHandle(IntPtr handle) => BrowserHandle = Log("SaveInsuranceBrowserHandle(" + handle + ")", handle);
        /// <summary>
        /// If insCompInfo is null, the ?. operators give null, which the concatenation writes as
        /// empty text: "SaveInfo(,)".
        /// </summary>
        public void SaveInfo(ManInfo manInfo, InsCompInfo insCompInfo) => Company = Log("SaveInfo(" + insCompInfo?.CompName + "," + insCompInfo?.CompUrl + ")", insCompInfo);
        /// <summary>
        /// Log needs a result value. The 0 is thrown away.
        /// </summary>
        public void StartIE(bool isNew) => Log("StartIE(" + isNew + ")", 0);
        public void StartChrome(string url) => Log("StartChrome(" + url + ")", 0);
        public Dictionary<string, string> ChooseCompany(bool hasMergeActivex) => Log("ChooseCompany(" + hasMergeActivex + ")", Chosen);
        /// <summary>
        /// Returns the given hwnd unchanged.
        /// </summary>
        public int GetFlag(int hwnd) => Log("GetFlag(" + hwnd + ")", hwnd);

        public void GetInfo(ref ManInfo manInfo, ref InsCompInfo insCompInfo, ref Customize customize)
        {
            // Only this call goes through Log. If Down throws here, none of the three ref
            // parameters are assigned.
            manInfo = Log("GetInfo()", User);
            insCompInfo = Company;
            customize = Settings;
        }
    }
}
