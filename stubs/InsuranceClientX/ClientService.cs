// Stands in for the login client's service: who is signed in, the client settings, the companies, the saved company and window handles.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Web;
using InsuranceHelper;
using InsuranceHelper.Database;
using InsuranceHelper.WebReference;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace InsuranceClientX
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = true)]
    class ClientService : IClientService
    {
        private readonly object sync = new object();
        private readonly Customize customize;
        private readonly compAndChannelResponse[] companies;
        private readonly string browserPath;
        private readonly string ieHostPath;
        private ManInfo user;
        private InsCompInfo company;
        private IntPtr browserHandle;
        private int lastIeWindow;

        /// <summary>Reads the data file; program paths in it are relative to the checkout (two folders above it).</summary>
        public ClientService(string dataPath)
        {
            JObject data = JObject.Parse(File.ReadAllText(dataPath, Encoding.UTF8));
            user = data["user"].ToObject<ManInfo>();
            customize = data["customize"].ToObject<Customize>();
            companies = data["companies"].ToObject<compAndChannelResponse[]>();
            string root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(dataPath), "..", ".."));
            browserPath = Path.Combine(root, (string)data["programs"]["insuranceBrowser"]);
            ieHostPath = Path.Combine(root, (string)data["programs"]["ieHost"]);
        }

        public string UserName => user.name;

        static void Log(string text)
        {
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + text);
        }

        public IntPtr GetClientHandle()
        {
            // The process id stands for the client's window: non-zero while it runs.
            return new IntPtr(Process.GetCurrentProcess().Id);
        }

        public void GetInfo(ref ManInfo manInfo, ref InsCompInfo insCompInfo, ref Customize customize)
        {
            lock (sync)
            {
                manInfo = user;
                insCompInfo = company;
                customize = this.customize;
            }
        }

        public compAndChannelResponse[] GetCompAndChannelResponse()
        {
            return companies;
        }

        public void SaveInsuranceBrowserHandle(IntPtr handle)
        {
            lock (sync)
                browserHandle = handle;
            Log("出单工作台窗口 " + handle);
        }

        public IntPtr GetInsuranceBrowserHandle()
        {
            lock (sync)
                return browserHandle;
        }

        /// <summary>A null user keeps the signed-in one; the company is kept as given.</summary>
        public void SaveInfo(ManInfo manInfo, InsCompInfo insCompInfo)
        {
            lock (sync)
            {
                if (manInfo != null)
                    user = manInfo;
                company = insCompInfo;
            }
            Log("保存当前保险公司: " + (insCompInfo == null ? "无" : insCompInfo.CompName + " - " + insCompInfo.ChannelName + " " + insCompInfo.CompUrl));
        }

        /// <summary>
        /// Opens the IE host that carries the toolbar on the platform's IE start page, from which the
        /// toolbar goes to the saved company and fills its sign-in (else on the portal).
        /// </summary>
        public void StartIE(bool isNew)
        {
            string url;
            lock (sync)
                url = ServerRoot() + (company != null ? "/portal/ieStart.html" : "/portal/zhushouLogin.do");
            Log("启动 IE" + (isNew ? " (新窗口)" : "") + ": " + url);
            Start(ieHostPath, url);
        }

        /// <summary>Starts the program on the company of this URL, as its "new window" start does.</summary>
        public void StartChrome(string url)
        {
            InsCompInfo info;
            lock (sync)
                info = company != null && company.CompUrl == url ? company : FindCompany(url);
            if (info == null)
            {
                Log("没有哪家保险公司的网址是 " + url);
                return;
            }
            Log("启动出单工作台: " + info.CompName + " " + url);
            Start(browserPath, HttpUtility.UrlEncode(JsonConvert.SerializeObject(info)));
        }

        public Dictionary<string, string> ChooseCompany(bool hasMergeActivex)
        {
            lock (sync)
            {
                bool ok = company != null && !string.IsNullOrEmpty(company.CompUrl);
                return new Dictionary<string, string>
                {
                    { "isOK", ok ? "true" : "false" },
                    { "url", ok ? company.CompUrl : "" }
                };
            }
        }

        /// <summary>Pairs IE windows: gives the window registered before this one (0 for the first) and keeps this one.</summary>
        public int GetFlag(int hwnd)
        {
            lock (sync)
            {
                int previous = lastIeWindow == hwnd ? 0 : lastIeWindow;
                lastIeWindow = hwnd;
                return previous;
            }
        }

        string ServerRoot()
        {
            var server = new Uri(customize.ServerUrl);
            return "http://" + server.Host + ":" + server.Port;
        }

        /// <summary>The company, channel and URL whose address is url, with that URL's accounts.</summary>
        InsCompInfo FindCompany(string url)
        {
            foreach (compAndChannelResponse comp in companies)
                foreach (channelResponse channel in comp.channelList ?? new channelResponse[0])
                {
                    insurDetailInfo[] rows = (channel.detail ?? new insurDetailInfo[0]).Where(d => d.compUrls == url).ToArray();
                    if (rows.Length == 0)
                        continue;
                    insurDetailInfo first = rows[0];
                    List<AccountInfo> accounts = (channel.detail ?? new insurDetailInfo[0])
                        .Where(d => d.id == first.id && !string.IsNullOrEmpty(d.accId))
                        .Select(d => new AccountInfo { UserName = d.username, Password = d.password, MacAddress = d.macAddr, AccountName = d.accountName, AccountID = d.accId })
                        .ToList();
                    return new InsCompInfo
                    {
                        CompId = comp.compId,
                        CompName = comp.compName,
                        HasBkNo = comp.hasBkNo,
                        HasBzNo = comp.hasBzNo,
                        HasFpNo = comp.hasFpNo,
                        HasYsNo = comp.hasYsNo,
                        ItemMatchType = comp.itemMatchType,
                        ChannelId = channel.channelId,
                        ChannelName = channel.channelName,
                        CompUrl = url,
                        UrlId = first.id,
                        ClientCode = first.clientCode,
                        OriginalClientCode = comp.iconCode,
                        Proxy = !string.IsNullOrEmpty(first.proxyIp) && !string.IsNullOrEmpty(first.port) ? first.proxyIp + ":" + first.port : "",
                        UserPwdList = accounts,
                        AccountInfo = accounts.Count == 1 ? accounts[0] : null
                    };
                }
            return null;
        }

        /// <summary>Under Mono an .exe is started through mono; the program inherits this environment (proxy settings).</summary>
        static void Start(string exe, string argument)
        {
            if (!File.Exists(exe))
            {
                Log("程序不存在: " + exe);
                return;
            }
            bool mono = Type.GetType("Mono.Runtime") != null;
            var psi = new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + argument)
            {
                UseShellExecute = false,
                WorkingDirectory = Path.GetDirectoryName(exe)
            };
            Process.Start(psi);
        }
    }
}
