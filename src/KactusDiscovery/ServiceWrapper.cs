using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Builds the WCF client channel for contract T at net.tcp://pStServidor:pStPuerto/ followed by
    /// the contract's name; pStServidor is the server's host name and pStPuerto its TCP port.
    /// </summary>
    public class ServiceWrapper<T>
    {
        #region "** 1. Declaracion de variables ****"

        /// <summary>
        /// The channel created by the constructor.
        /// </summary>
        public T Channel;

        #endregion

        #region "** 2. Metodos **"

        public ServiceWrapper(string pStServidor, string pStPuerto)
        {
            EndpointAddress oDireccion = new EndpointAddress("net.tcp://" + pStServidor + ":" + pStPuerto + "/" + typeof(T).Name);
            ChannelFactory<T> oFactory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), oDireccion);
            Channel = oFactory.CreateChannel();
        }

        #endregion
    }
}
