/*
 * Exposes a COM object that forwards each call through one WCF session channel and turns every
 * failure into a COMException for the COM caller. Set_Appserver has to run first, as it creates
 * the channel the other methods use. ProgramLogin stores its input so that InicializaServer can
 * rebuild the channel from the stored server and port and repeat that login. Several methods call
 * InicializaServer from their catch blocks and then retry once. Server faults are passed on with
 * their own message, while other failures carry the exception type name, sometimes followed by a
 * fixed inactivity message.
 */
using System;
using System.Runtime.InteropServices;
using KNmPadseBD;
using KNmPadseBD.ServiceReference;
using System.ServiceModel;
using Midas;

namespace KNmPadseBD
{
    [ComVisible(true)]
    [Guid("43E1EEDF-7A96-4C59-9DD3-6E11027EEA81")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("KNmPadseBD.KNmPadse")]

    public class KNmPadse : IKNmPadse , Midas.IAppServer , IDisposable
    {
        #region "** 1. Declaracion de variables ****"

        /// <summary>
        /// Channel to the session service. It is null until Set_Appserver runs, replaced on each
        /// later Set_Appserver call, and closed or aborted by Dispose. Every forwarding method
        /// dereferences it.
        /// </summary>
        IKNmPadseWCF com;

        /// <summary>
        /// Login input from the last ProgramLogin call, replayed by InicializaServer when it logs
        /// in again on a new channel.
        /// </summary>
        private object g_data_in = null;
        /// <summary>
        /// Receive the output and error text of the replayed login; InicializaServer raises
        /// g_Txterror when that login returns 1.
        /// </summary>
        private object g_data_out = null;
        private string g_Txterror = null;

        /// <summary>
        /// Server and port kept by Set_Appserver so InicializaServer can rebuild the channel to the
        /// same endpoint.
        /// </summary>
        private string g_servidor = null;
        private string g_puerto = null;

        #region "** 2. Metodos **"

        // **** BEGIN MIDAS *** /

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            // A fault is a server-side error reported over a working channel, so it is passed on
            // without reconnecting; communication failures reconnect, log in again and retry once,
            // and a timeout reconnects but is raised, as the delta may already have been applied.
            try
            {
                object res = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result reaches the COM caller as DBNull.Value instead of null; the retry
                // path below does the same.
                if (res == null)
                    return DBNull.Value;
                else
                    return res;
            }
            catch (FaultException oFE)
            {
                // FaultException derives from CommunicationException, so this catch has to come
                // before the reconnecting one, or server faults would trigger a reconnect and
                // retry.
                throw new COMException(oFE.Message);
            }
            catch (CommunicationException oCE)
            {
                InicializaServer();
                // The retry reuses the same ErrorCount and OwnerData arguments. An exception from
                // this second call is thrown out of the catch block, so the handlers below do not
                // wrap it.
                object res = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (res == null)
                    return DBNull.Value;
                else
                    return res;
            }
            catch (TimeoutException oTE)
            {
                InicializaServer();
                throw new COMException(oTE.GetType().FullName + oTE.Message);
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + Ex.Message);
            }
        }


        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // Arguments are normalised before the call: a null CommandText becomes an empty
            // string, and a DBNull Params becomes an empty string, which the next step wraps.
            if (CommandText == null)
                CommandText = "";
            
            if (Params is DBNull)
                Params = "";

            object[] arrParams;

            // The service takes an object[] by ref. An array is passed through as it is, and any
            // other single value is wrapped in a one-element array. For example, DBNull becomes ""
            // and then [""], while an object[] of three values is sent unchanged.
            if ((Params is object[]) && !(Params is DBNull))
                arrParams = (object[])Params;
            else
            {
                arrParams = new object[1];
                arrParams[0] = Params;
            }

            try
            {
                object res = com.AS_GetRecords(ProviderName, Count, out RecsOut,  Options,  CommandText, ref arrParams,  ref  OwnerData);
                // Params is overwritten with an empty string after the call, so the caller never
                // sees values the service returns through arrParams.
                Params = "";
                return res;
            }
            catch (FaultException oFE)
            {
                throw new COMException(oFE.Message);
            }
            catch (CommunicationException oCE)
            {
                InicializaServer();
                object res = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);
                Params = "";
                return res;
            }
            catch (TimeoutException oTE)
            {
                InicializaServer();
                // Unlike AS_ApplyUpdates, a timeout here also reconnects, logs in again and
                // repeats the request once.
                object res = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);
                Params = "";
                return res;
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + Ex.Message);
            }
        }


        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] arrData = null;

            try
            {
                // Any non-DBNull Data must already be an object[]. Other values fail the cast
                // inside the try and are raised by the general catch as a COMException naming
                // InvalidCastException. DBNull is sent as [""].
                if (!(Data is DBNull))
                    arrData = (object[])Data;
                else
                {
                    arrData = new object[1];
                    arrData[0] = "";
                }

                return com.AS_DataRequest(ProviderName, arrData);
                
            }
            catch (FaultException oFE)
            {
                throw new COMException(oFE.Message);
            }
            catch (CommunicationException oCE)
            {
                InicializaServer();
                // arrData was set before the first call, so the retry sends the same array on the
                // new channel.
                return com.AS_DataRequest(ProviderName, arrData);
            }
            catch (TimeoutException oTE)
            {
                // A timeout does not reconnect; it is raised as the exception type name followed
                // by MensajeInactividad instead of the exception text. The same holds in the next
                // three AS_ methods.
                throw new COMException(oTE.GetType().FullName + MensajeInactividad);
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + Ex.Message);
            }
        }



        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();             
            }
            catch (FaultException oFE)
            {
                throw new COMException(oFE.Message);
            }
            catch (CommunicationException oCE)
            {
                InicializaServer();
                // Retries once on the rebuilt channel, as AS_DataRequest does. AS_GetParams and
                // AS_RowRequest follow the same pattern.
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException oTE)
            {
                throw new COMException(oTE.GetType().FullName + MensajeInactividad);
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + Ex.Message);
            }
        }


        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName,ref OwnerData);
            }
            catch (FaultException oFE)
            {
                throw new COMException(oFE.Message);
            }
            catch (CommunicationException oCE)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException oTE)
            {
                throw new COMException(oTE.GetType().FullName + MensajeInactividad);
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + Ex.Message);
            }
        }


        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName,Row,RequestType,ref OwnerData);

            }
            catch (FaultException oFE)
            {
                throw new COMException(oFE.Message);
            }
            catch (CommunicationException oCE)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException oTE)
            {
                throw new COMException(oTE.GetType().FullName + MensajeInactividad);
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + Ex.Message);
            }
        }



        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref  Params, ref OwnerData);

            }
            catch (FaultException oFE)
            {
                throw new COMException(oFE.Message);
            }
            catch (CommunicationException oCE)
            {
                // Unlike the other AS_ methods, a communication failure here is neither
                // reconnected nor retried; it is raised with the channel's own message.
                throw new COMException(oCE.Message);
            }
            catch (TimeoutException oTE)
            {
                throw new COMException(oTE.GetType().FullName + MensajeInactividad);
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + Ex.Message);
            }
        }


        // **** END MIDAS *** /
        private string MensajeInactividad = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        #endregion

        #endregion

        #region "** 3. Metodos Generales **"

        /// <summary>
        /// Creates no channel, so Set_Appserver must be called before any forwarding method.
        /// </summary>
        public  KNmPadse()
        {
        }

        /// <summary>
        /// Rebuilds the channel from the stored server and port, then repeats the last login with
        /// its stored input. It is called only from catch blocks. If the login returns 1, the error
        /// text is raised as a COMException and the caller's retry does not run.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_puerto);

            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }

        /// <summary>
        /// Must be called before any other method; it creates a new channel each time and aborts
        /// the one it replaces.
        /// </summary>
        public void Set_Appserver(string pStServidor, string pStPuerto)
        {
            g_servidor = pStServidor;
            g_puerto = pStPuerto;

            KactusDiscovery.ServiceWrapper<IKNmPadseWCF> oService = new KactusDiscovery.ServiceWrapper<IKNmPadseWCF>(pStServidor, pStPuerto);
            // The new wrapper is built before the old channel is dropped. Abort is used rather
            // than Close, so even a faulted channel is discarded without throwing.
            if (com != null)
                ((IClientChannel)com).Abort();
            com = oService.Channel;

        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }


        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The input is stored before the call, even if the login then fails, so
                // InicializaServer always replays the latest login data. p_data_in must be an
                // object[]; any other type fails the cast and is raised by the general catch.
                g_data_in = p_data_in;
                object[] arrData = (object[])p_data_in;
                object[] arrDataOut;
                int intReturn = com.ProgramLogin(arrData, out arrDataOut, out p_txtError);
                p_data_out = arrDataOut;
                return intReturn;
            }
            catch (FaultException oFE)
            {
                throw new COMException(oFE.Message);
            }
            catch (CommunicationException oCE)
            {
                // A communication failure or a timeout is not raised here. The method returns 0,
                // sets p_data_out to 0 and puts the exception text in p_txtError. InicializaServer
                // raises only on a return of 1.
                p_data_out = 0;
                p_txtError = oCE.Message;
                return 0;
            }
            catch (TimeoutException oTE)
            {
                p_data_out = 0;
                p_txtError = oTE.Message;
                return 0;
            }
            catch (Exception Ex)
            {
                // Unlike most other methods, this general case raises only the message, without
                // the exception type name.
                throw new COMException(Ex.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] arrData;
            // DBNull input is sent as [""]. Any other value must be an object[], and this cast
            // runs outside the try, so a wrong type is not wrapped by the catches below.
            if (pDataIN is DBNull)
            {
                arrData = new object[1];
                arrData[0] = "";
            }
            else
                arrData = (object[])pDataIN;

            try
            {
                object[] arrDataOut;
                int intReturn = com.Generic(arrData, out arrDataOut);
                pDataOUT = arrDataOut;
                return intReturn;
            }
            catch (FaultException oFE)
            {
                throw new COMException(oFE.Message);
            }
            catch (CommunicationException oCE)
            {
                // Generic does not reconnect. Both communication failures and timeouts are raised
                // with the type name and the inactivity message.
                throw new COMException(oCE.GetType().FullName + MensajeInactividad);
            }
            catch (TimeoutException oTE)
            {
                throw new COMException(oTE.GetType().FullName + MensajeInactividad);
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + Ex.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {                
                return com.BuscarFechaServidor();
            }
            catch (FaultException oFE)
            {
                throw new COMException(oFE.Message);
            }
            catch (CommunicationException oCE)
            {
                // No reconnect is attempted here or in the next four methods. Communication
                // failures and timeouts are raised with the type name, two spaces and the
                // inactivity message.
                throw new COMException(oCE.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException oTE)
            {
                throw new COMException(oTE.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }
        }


        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException oFE)
            {
                throw new COMException(oFE.Message);
            }
            catch (CommunicationException oCE)
            {
                throw new COMException(oCE.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException oTE)
            {
                throw new COMException(oTE.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // pArrPrograma must be an object[]. The cast is inside the try, so a wrong type is
                // raised as a COMException naming InvalidCastException. GenerarRMT and
                // AsignaEmpresa cast their input the same way.
                object[] arrData = (object[])pArrPrograma;
                object[] arrDataOut;
                com.BuscarPathProgramaArreglo(arrData, pStParams, pStTipUsua, pStCodUsua, out arrDataOut);
                pDataOUT = arrDataOut;
            }
            catch (FaultException oFE)
            {
                throw new COMException(oFE.Message);
            }
            catch (CommunicationException oCE)
            {
                throw new COMException(oCE.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException oTE)
            {
                throw new COMException(oTE.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }
        }


        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] arrData = (object[])pDataIN;
                return com.GenerarRMT(arrData);
            }
            catch (FaultException oFE)
            {
                throw new COMException(oFE.Message);
            }
            catch (CommunicationException oCE)
            {
                throw new COMException(oCE.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException oTE)
            {
                throw new COMException(oTE.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] arrData = (object[])pDataIN;
                com.AsignaEmpresa(arrData);
            }
            catch (FaultException oFE)
            {
                throw new COMException(oFE.Message);
            }
            catch (CommunicationException oCE)
            {
                throw new COMException(oCE.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException oTE)
            {
                throw new COMException(oTE.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }
        }


        /// <summary>
        /// Retries once after reconnecting on communication failures; a timeout reconnects but is
        /// raised, as the statement may already have run.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            object[] arrData;
            int intReturn;
            object[] arrDataOut;
            try
            {
                arrData = (object[])pDataIN;
                intReturn = com.EjecutarSQL(arrData, out arrDataOut, out pStError);
                pDataOUT = arrDataOut;
                return intReturn;
            }
            catch (FaultException oFE)
            {
                throw new COMException(oFE.Message);
            }
            catch (CommunicationException oCE)
            {
                // If the replayed login returns 1, InicializaServer raises its error text and the
                // statement is not sent again.
                InicializaServer();
                // The same input is cast again and resent on the new channel. An exception from
                // this second call is thrown out of the catch block, so the handlers below do not
                // wrap it.
                arrData = (object[])pDataIN;
                intReturn = com.EjecutarSQL(arrData, out arrDataOut, out pStError);
                pDataOUT = arrDataOut;
                return intReturn;
            }
            catch (TimeoutException oTE)
            {
                InicializaServer();
                throw new COMException(oTE.GetType().FullName + "  " + oTE.Message);
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }
        }
			

        public void Dispose()
        {
            if (com != null)
            {
                // A faulted channel is aborted because Close on a faulted WCF channel throws.
                // Otherwise Close ends the session normally.
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else
                    ((IClientChannel)com).Close();
            }
        }

        #endregion


    }

}
