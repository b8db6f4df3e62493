/*
 * Declares the COM-visible contract, under a fixed GUID, that COM clients call to connect to a
 * server and port, log in, and exchange loosely typed object data for generic requests, SQL
 * execution and server lookups.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmPadseBD
{
    [ComVisible(true)]
    [Guid("DD79FF16-7BFC-4DFA-BCB6-B6D0ECE185D0")]
    public interface IKNmPadse
    {
        void Set_Appserver(string pStServidor, string pStPuerto);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
 }
