using System;
using System.Collections.Generic;
using System.ServiceModel;
using InsuranceHelper.Database;
using InsuranceHelper.WebReference;

namespace InsuranceHelper
{
    /// <summary>
    /// 登录客户端 (InsuranceClientX) 提供的服务.
    /// </summary>
    [ServiceContract(Name = "IClientService")]
    public interface IClientService
    {
        /// <summary>
        /// The client's window handle; non-zero while the client runs.
        /// </summary>
        [OperationContract]
        IntPtr GetClientHandle();

        /// <summary>
        /// 当前用户, 当前保险公司, 客户端设置.
        /// </summary>
        [OperationContract]
        void GetInfo(ref ManInfo manInfo, ref InsCompInfo insCompInfo, ref Customize customize);

        [OperationContract]
        compAndChannelResponse[] GetCompAndChannelResponse();

        [OperationContract]
        void SaveInsuranceBrowserHandle(IntPtr handle);

        [OperationContract]
        IntPtr GetInsuranceBrowserHandle();

        /// <summary>
        /// Hands the user and the chosen company to the client, which the IE toolbar then reads through GetInfo.
        /// </summary>
        [OperationContract]
        void SaveInfo(ManInfo manInfo, InsCompInfo insCompInfo);

        [OperationContract]
        void StartIE(bool isNew);

        [OperationContract]
        void StartChrome(string url);

        /// <summary>
        /// 选择保险公司: keys "isOK" ("true"/"false") and "url".
        /// </summary>
        [OperationContract]
        Dictionary<string, string> ChooseCompany(bool hasMergeActivex);

        /// <summary>
        /// The IE window the client pairs with the given one.
        /// </summary>
        [OperationContract]
        int GetFlag(int hwnd);
    }

    /// <summary>
    /// The channel to the login client.
    /// </summary>
    public static class WcfServer
    {
        public const string Address = "http://127.0.0.1:18091/InsuranceClientX";

        private static readonly object locker = new object();

        private static ChannelFactory<IClientService> factory;

        private static IClientService channel;

        /// <summary>
        /// The binding both ends use; the company list can exceed the default 64 KB message.
        /// </summary>
        public static BasicHttpBinding CreateBinding()
        {
            BasicHttpBinding binding = new BasicHttpBinding();
            binding.MaxReceivedMessageSize = 16 * 1024 * 1024;
            binding.ReaderQuotas.MaxStringContentLength = 16 * 1024 * 1024;
            binding.ReaderQuotas.MaxArrayLength = 16 * 1024 * 1024;
            return binding;
        }

        public static IClientService GetSevice()
        {
            lock (locker)
            {
                if (factory == null || factory.State == CommunicationState.Faulted)
                {
                    factory = new ChannelFactory<IClientService>(CreateBinding(), new EndpointAddress(Address));
                    channel = null;
                }
                // A faulted channel cannot be used again, so a new one replaces it.
                ICommunicationObject current = channel as ICommunicationObject;
                if (current == null || current.State == CommunicationState.Faulted || current.State == CommunicationState.Closed)
                {
                    channel = factory.CreateChannel();
                }
                return channel;
            }
        }
    }
}
