/*
 * Runs one session against the application server through a single KNmPadse, used both as
 * IKNmPadse and as Midas.IAppServer, with host, port, user and password from args[0] to args[3].
 * Set_Appserver comes before ProgramLogin, and only a login result of 0 lets it go on to write and
 * read EMPLEADOS rows, fetch the server date and run a statement.
 */
using System;
using System.Text;
using KNmPadseBD;

namespace Cliente
{
    /// <summary>
    /// Does the COM caller's part: Cliente.exe HOST PORT USER PASSWORD.
    /// </summary>
    public static class Programa
    {
        public static void Main(string[] args)
        {
            KNmPadse oPadse = new KNmPadse();
            IKNmPadse oServidor = oPadse;
            Midas.IAppServer oAppServer = oPadse;
            object objSalida;
            string strError;

            oServidor.Set_Appserver(args[0], args[1]);
            int intLogin = oServidor.ProgramLogin(new object[] { args[2], args[3] }, out objSalida, out strError);
            Console.WriteLine("ProgramLogin: " + intLogin + " " + strError);
            if (intLogin != 0)
                return;

            oServidor.AsignaEmpresa(new object[] { "EMPRESA1" });
            object objOwner = null;
            object objParams = DBNull.Value;
            int intCantidad;
            oAppServer.AS_ApplyUpdates("EMPLEADOS", "1;Ana\n2;Luis", 0, out intCantidad, ref objOwner);
            object objFilas = oAppServer.AS_GetRecords("EMPLEADOS", -1, out intCantidad, 0, null, ref objParams, ref objOwner);
            // The result of AS_GetRecords is cast to byte[] and read as UTF-8, so a result of any
            // other type throws InvalidCastException here.
            Console.WriteLine(intCantidad + " filas:\n" + Encoding.UTF8.GetString((byte[])objFilas));
            Console.WriteLine("Fecha del servidor: " + oServidor.BuscarFechaServidor());
            oServidor.EjecutarSQL(new object[] { "SELECT 1" }, out objSalida, out strError);
            Console.WriteLine("EjecutarSQL: " + string.Join(", ", (object[])objSalida));
            oPadse.Dispose();
        }
    }
}
