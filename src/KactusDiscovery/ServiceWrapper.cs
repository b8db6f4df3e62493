using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Builds the WCF client channel for contract T at net.tcp://valueA:valueB/ followed by the
    /// contract's name; valueA is the server's host name and valueB its TCP port.
    /// </summary>
    public class ServiceWrapper<T>
    {
        #region "** 1. Declaracion de variables ****"

        /// <summary>
        /// The channel opened by the constructor.
        /// </summary>
        public T Channel;

        #endregion

        #region "** 2. Metodos **"

        public ServiceWrapper(string valueA, string valueB)
        {
            EndpointAddress oDireccion = new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name);
            ChannelFactory<T> oFactory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), oDireccion);
            Channel = oFactory.CreateChannel();
        }

        #endregion
    }
}
