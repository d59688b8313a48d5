// Stands in for the login client InsuranceClientX: hosts its WCF service at WcfServer.Address until stopped.
using System;
using System.IO;
using System.ServiceModel;
using System.Threading;
using InsuranceHelper;

namespace InsuranceClientX
{
    static class Program
    {
        static int Main(string[] args)
        {
            string path = args.Length > 0 ? args[0] : Path.Combine("stubs", "data", "platform.json");
            if (!File.Exists(path))
            {
                Console.Error.WriteLine("数据文件不存在: " + Path.GetFullPath(path));
                return 1;
            }
            var service = new ClientService(Path.GetFullPath(path));
            var host = new ServiceHost(service);
            BasicHttpBinding binding = WcfServer.CreateBinding();
            // Mono binds 0.0.0.0 unless the host name must match exactly.
            binding.HostNameComparisonMode = HostNameComparisonMode.Exact;
            host.AddServiceEndpoint(typeof(IClientService), binding, WcfServer.Address);
            host.Open();
            Console.WriteLine("InsuranceClientX stand-in on " + WcfServer.Address + " (data " + Path.GetFullPath(path) + "), signed in: " + service.UserName);

            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            stop.WaitOne();
            host.Close();
            return 0;
        }
    }
}
