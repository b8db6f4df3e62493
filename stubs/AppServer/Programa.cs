// Stand-in for the application server: hosts the IKNmPadseWCF contract at
// net.tcp://localhost:PORT/IKNmPadseWCF until Enter is pressed.
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using KNmPadseBD.ServiceReference;

namespace AppServer
{
    /// <summary>
    /// Console entry of the stand-in; PORT is the first argument, 8123 when none is given.
    /// </summary>
    public static class Programa
    {
        #region "** 2. Metodos **"

        public static void Main(string[] args)
        {
            int intPuerto = args.Length > 0 ? int.Parse(args[0]) : 8123;
            ServiceHost oHost = Iniciar(intPuerto);
            Console.WriteLine("Escuchando en " + oHost.Description.Endpoints[0].Address + "; Enter para terminar");
            Console.ReadLine();
            oHost.Close();
        }

        /// <summary>
        /// Opens the host on the given port; the caller closes the returned host to stop it.
        /// </summary>
        public static ServiceHost Iniciar(int pIntPuerto)
        {
            ServiceHost oHost = new ServiceHost(typeof(ServicioKNmPadse));
            oHost.AddServiceEndpoint(typeof(IKNmPadseWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + pIntPuerto + "/IKNmPadseWCF");
            oHost.Description.Behaviors.Find<ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
            oHost.Open();
            return oHost;
        }

        #endregion
    }
}
