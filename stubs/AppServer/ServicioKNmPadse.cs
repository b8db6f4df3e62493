// Stand-in for the application server's IKNmPadseWCF service: one instance per session, every
// answer computed from the call's input; provider rows live in memory for the life of the process.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text;
using KNmPadseBD.ServiceReference;

namespace AppServer
{
    /// <summary>
    /// Prints one line per call and faults every call but ProgramLogin and BuscarFechaServidor
    /// until its session has signed in.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class ServicioKNmPadse : IKNmPadseWCF
    {
        #region "** 1. Declaracion de variables ****"

        /// <summary>
        /// Rows of each provider, shared by all sessions.
        /// </summary>
        private static readonly Dictionary<string, List<string>> g_proveedores = new Dictionary<string, List<string>>();

        private bool g_conectado = false;
        private string g_empresa = "";

        #endregion

        #region "** 2. Metodos MIDAS **"

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Registrar("AS_ApplyUpdates", ProviderName, Delta);
            lock (g_proveedores)
            {
                if (!g_proveedores.ContainsKey(ProviderName))
                    g_proveedores[ProviderName] = new List<string>();
                g_proveedores[ProviderName].AddRange(Convert.ToString(Delta).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Registrar("AS_GetRecords", ProviderName, Count, Options, CommandText);
            List<string> lstFilas = Filas(ProviderName, "");
            if (lstFilas.Count == 0)
                throw new FaultException("El proveedor " + ProviderName + " no tiene filas");
            if (Count >= 0)
                lstFilas = lstFilas.Take(Count).ToList();
            RecsOut = lstFilas.Count;
            return Empaquetar(lstFilas);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Registrar("AS_DataRequest", ProviderName, Data[0]);
            string strTexto = Convert.ToString(Data[0]);
            return Empaquetar(Filas(ProviderName, "").Where(f => f.Contains(strTexto)).ToList());
        }

        public object AS_GetProviderNames()
        {
            Registrar("AS_GetProviderNames");
            lock (g_proveedores)
                return string.Join("\n", g_proveedores.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Registrar("AS_GetParams", ProviderName);
            return Filas(ProviderName, "").Count;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Registrar("AS_RowRequest", ProviderName, Row, RequestType);
            return Empaquetar(Filas(ProviderName, Convert.ToString(Row)));
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Registrar("AS_Execute", ProviderName, CommandText);
            lock (g_proveedores)
                if (g_proveedores.ContainsKey(ProviderName))
                    g_proveedores[ProviderName].RemoveAll(f => f == CommandText);
        }

        #endregion

        #region "** 3. Metodos Generales **"

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Console.WriteLine("ProgramLogin " + Convert.ToString(pDataIN[0]));
            pDataOUT = new object[0];
            pStError = "";
            if (string.IsNullOrEmpty(Convert.ToString(pDataIN[0])))
                pStError = "Falta el usuario";
            else if (pDataIN.Length < 2 || string.IsNullOrEmpty(Convert.ToString(pDataIN[1])))
                pStError = "Falta la clave";
            if (pStError != "")
                return 1;
            g_conectado = true;
            pDataOUT = new object[] { pDataIN[0] };
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Registrar("Generic", pDataIN);
            pDataOUT = pDataIN.Select(o => (object)Convert.ToString(o)).ToArray();
            return pDataOUT.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Console.WriteLine("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Registrar("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Registrar("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(o => (object)(o + ".exe " + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Registrar("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Registrar("AsignaEmpresa", pDataIN);
            g_empresa = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registrar("EjecutarSQL", pDataIN);
            string strSentencia = Convert.ToString(pDataIN[0]);
            pDataOUT = new object[0];
            pStError = "";
            if (strSentencia == "")
            {
                pStError = "La sentencia esta vacia";
                return 1;
            }
            pDataOUT = new object[] { strSentencia, g_empresa };
            return 0;
        }

        /// <summary>
        /// Prints the call and faults while the session has not signed in.
        /// </summary>
        private void Registrar(string pStOperacion, params object[] pArgumentos)
        {
            Console.WriteLine((pStOperacion + " " + string.Join(" ", pArgumentos.Select(o => o is object[] ? "{" + string.Join(", ", (object[])o) + "}" : Convert.ToString(o)))).Replace("\n", " | "));
            if (!g_conectado)
                throw new FaultException("La sesion no ha ingresado: " + pStOperacion);
        }

        /// <summary>
        /// The provider's rows that start with pStInicio, copied under the lock.
        /// </summary>
        private static List<string> Filas(string pStProveedor, string pStInicio)
        {
            lock (g_proveedores)
                return g_proveedores.ContainsKey(pStProveedor) ? g_proveedores[pStProveedor].Where(f => f.StartsWith(pStInicio)).ToList() : new List<string>();
        }

        /// <summary>
        /// Rows as UTF-8 bytes, one row a line.
        /// </summary>
        private static byte[] Empaquetar(List<string> pLstFilas)
        {
            return Encoding.UTF8.GetBytes(string.Join("\n", pLstFilas));
        }

        #endregion
    }
}
