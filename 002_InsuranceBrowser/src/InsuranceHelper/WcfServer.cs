using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.ServiceModel;
using System.Threading;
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
                    channel = (IClientService)new ContextFree(factory.CreateChannel()).GetTransparentProxy();
                }
                return channel;
            }
        }

        /// <summary>
        /// Calls the channel with no synchronization context: Mono's client can wait for its reply on
        /// the UI thread's context, which the waiting call blocks, until the timeout.
        /// </summary>
        private sealed class ContextFree : RealProxy, IRemotingTypeInfo
        {
            private readonly object inner;

            public ContextFree(object inner) : base(typeof(IClientService))
            {
                this.inner = inner;
            }

            public string TypeName { get; set; }

            public bool CanCastTo(Type type, object o) => type.IsAssignableFrom(typeof(IClientService)) || type.IsAssignableFrom(typeof(IClientChannel));

            public override IMessage Invoke(IMessage message)
            {
                IMethodCallMessage call = (IMethodCallMessage)message;
                SynchronizationContext context = SynchronizationContext.Current;
                SynchronizationContext.SetSynchronizationContext(null);
                try
                {
                    object[] args = call.Args;
                    object result = call.MethodBase.Invoke(inner, args);
                    return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
                }
                catch (TargetInvocationException e)
                {
                    return new ReturnMessage(e.InnerException, call);
                }
                finally
                {
                    SynchronizationContext.SetSynchronizationContext(context);
                }
            }
        }
    }
}
