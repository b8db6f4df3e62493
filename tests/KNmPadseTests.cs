using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using KNmPadseBD;
using Xunit;

namespace KNmPadseBD.Tests
{
    /// <summary>
    /// Drives KNmPadse as the COM caller does against the application server stand-in, started
    /// in-process on a free localhost port for each test.
    /// </summary>
    public class KNmPadseTests : IDisposable
    {
        #region "** 1. Declaracion de variables ****"

        /// <summary>
        /// Kept after the constructor so a test can start a new host on the same address.
        /// </summary>
        private readonly int g_puerto;
        private ServiceHost g_host;
        private readonly KNmPadse g_padse = new KNmPadse();
        private object g_owner = null;
        private object g_params = DBNull.Value;
        private object g_salida;
        private string g_error;
        private int g_cantidad;

        #endregion

        #region "** 2. Preparacion **"

        public KNmPadseTests()
        {
            // Port 0 lets the system pick a free loopback port; the listener is stopped so the
            // host can bind that port.
            TcpListener oListener = new TcpListener(IPAddress.Loopback, 0);
            oListener.Start();
            g_puerto = ((IPEndPoint)oListener.LocalEndpoint).Port;
            oListener.Stop();
            g_host = AppServer.Programa.Iniciar(g_puerto);
            g_padse.Set_Appserver("localhost", g_puerto.ToString());
        }

        public void Dispose()
        {
            // Abort does not wait for open sessions and is accepted even after a test has already
            // closed the host.
            g_host.Abort();
        }

        private IKNmPadse Ingresar()
        {
            Assert.Equal(0, g_padse.ProgramLogin(new object[] { "ana", "clave" }, out g_salida, out g_error));
            return g_padse;
        }

        /// <summary>
        /// Signs in, writes the rows to a provider of its own and returns the caller's IAppServer.
        /// </summary>
        private Midas.IAppServer Escribir(string pStProveedor, string pStFilas)
        {
            Ingresar();
            Assert.Equal(DBNull.Value, g_padse.AS_ApplyUpdates(pStProveedor, pStFilas, 0, out g_cantidad, ref g_owner));
            return g_padse;
        }

        private string Leer(string pStProveedor)
        {
            return Texto(g_padse.AS_GetRecords(pStProveedor, -1, out g_cantidad, 0, null, ref g_params, ref g_owner));
        }

        private static string Texto(object pObjFilas)
        {
            return Encoding.UTF8.GetString((byte[])pObjFilas);
        }

        /// <summary>
        /// The stand-in's console: the first call it prints that starts with g_llamada aborts that
        /// session's channel, so the call runs but its reply is lost; it counts those calls.
        /// </summary>
        private class ConsolaQueCorta : StringWriter
        {
            private readonly string g_llamada;
            public int g_veces = 0;

            public ConsolaQueCorta(string pStLlamada)
            {
                g_llamada = pStLlamada;
            }

            public override void WriteLine(string value)
            {
                if (value.StartsWith(g_llamada) && ++g_veces == 1)
                    OperationContext.Current.Channel.Abort();
            }
        }

        #endregion

        #region "** 3. Un test por trabajo **"

        [Fact]
        public void ProgramLogin_ingresa_o_devuelve_el_error_del_servidor()
        {
            Ingresar();
            Assert.Equal(new object[] { "ana" }, (object[])g_salida);
            Assert.Equal(1, g_padse.ProgramLogin(new object[] { "ana", "" }, out g_salida, out g_error));
            Assert.Equal("Falta la clave", g_error);
        }

        [Fact]
        public void AS_ApplyUpdates_y_AS_GetRecords_escriben_y_leen_filas()
        {
            Escribir("ESCRITURA", "1;Ana\n2;Luis");
            Assert.Equal("1;Ana\n2;Luis", Leer("ESCRITURA"));
            Assert.Equal(2, g_cantidad);
        }

        [Fact]
        public void AS_GetProviderNames_y_AS_GetParams_describen_el_proveedor()
        {
            Midas.IAppServer oAppServer = Escribir("NOMBRES", "1;Ana\n2;Luis");
            Assert.Contains("NOMBRES", ((string)oAppServer.AS_GetProviderNames()).Split('\n'));
            Assert.Equal(2, oAppServer.AS_GetParams("NOMBRES", ref g_owner));
        }

        [Fact]
        public void AS_RowRequest_y_AS_DataRequest_buscan_filas()
        {
            Midas.IAppServer oAppServer = Escribir("BUSQUEDA", "1;Ana\n2;Luis");
            // RowRequest keeps the rows that start with Row, so "2;" matches only the second row.
            Assert.Equal("2;Luis", Texto(oAppServer.AS_RowRequest("BUSQUEDA", "2;", 0, ref g_owner)));
            // DBNull.Value is expected to arrive as one empty element; its text "" is in every
            // row, so both rows come back.
            Assert.Equal("1;Ana\n2;Luis", Texto(oAppServer.AS_DataRequest("BUSQUEDA", DBNull.Value)));
        }

        [Fact]
        public void AS_Execute_borra_una_fila()
        {
            Midas.IAppServer oAppServer = Escribir("BORRADO", "1;Ana\n2;Luis");
            object objParams = null;
            oAppServer.AS_Execute("BORRADO", "1;Ana", ref objParams, ref g_owner);
            Assert.Equal("2;Luis", Leer("BORRADO"));
        }

        [Fact]
        public void Generic_envia_DBNull_como_un_elemento_vacio()
        {
            Assert.Equal(1, Ingresar().Generic(DBNull.Value, out g_salida));
            Assert.Equal(new object[] { "" }, (object[])g_salida);
        }

        [Fact]
        public void BuscarFechaServidor_devuelve_la_fecha_del_servidor()
        {
            Assert.InRange(Ingresar().BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void BuscarPathProgramaArreglo_devuelve_una_ruta_por_programa()
        {
            Ingresar().BuscarPathProgramaArreglo(new object[] { "NM01", "NM02" }, "/p", "A", "ana", out g_salida);
            Assert.Equal(new object[] { "NM01.exe /p", "NM02.exe /p" }, (object[])g_salida);
        }

        [Fact]
        public void GenerarRMT_AsignaEmpresa_y_EjecutarSQL()
        {
            IKNmPadse oServidor = Ingresar();
            Assert.Equal(2, oServidor.GenerarRMT(new object[] { "a", "b" }));
            oServidor.AsignaEmpresa(new object[] { "EMP1" });
            Assert.Equal(0, oServidor.EjecutarSQL(new object[] { "SELECT 1" }, out g_salida, out g_error));
            Assert.Equal(new object[] { "SELECT 1", "EMP1" }, (object[])g_salida);
        }

        [Fact]
        public void ActualizarSalidas_termina_una_vez_ingresado()
        {
            Ingresar().ActualizarSalidas("NM01");
        }

        [Fact]
        public void Dispose_cierra_el_canal()
        {
            Ingresar();
            g_padse.Dispose();
            Assert.Throws<COMException>(() => g_padse.BuscarFechaServidor());
        }

        #endregion

        #region "** 4. Caminos de error **"

        [Fact]
        public void Los_fallos_del_servidor_llegan_como_COMException_con_su_texto()
        {
            Assert.Contains("no ha ingresado", Assert.Throws<COMException>(() => g_padse.Generic(DBNull.Value, out g_salida)).Message);
            Ingresar();
            Assert.Contains("no tiene filas", Assert.Throws<COMException>(() => Leer("DESCONOCIDO")).Message);
        }

        [Fact]
        public void Tras_reiniciar_el_servidor_se_reconecta_ingresa_y_reintenta()
        {
            Escribir("RECONEXION", "1;Ana");
            // Rows survive the restart in the static table, but the new host has no signed-in
            // session, so the read succeeds only if the caller reconnects and signs in again.
            g_host.Close();
            g_host = AppServer.Programa.Iniciar(g_puerto);
            Assert.Equal("1;Ana", Leer("RECONEXION"));
        }

        [Fact]
        public void Si_se_pierde_la_respuesta_no_se_repiten_la_sentencia_ni_la_escritura()
        {
            Escribir("PERDIDA", "1;Ana");
            TextWriter oSalida = Console.Out;
            ConsolaQueCorta oSentencia = new ConsolaQueCorta("EjecutarSQL");
            ConsolaQueCorta oEscritura = new ConsolaQueCorta("AS_ApplyUpdates PERDIDA");
            try
            {
                // The INSERT runs on the server but its reply is lost; g_veces of 1 shows it was
                // sent once, because a resend would print a second EjecutarSQL line.
                Console.SetOut(oSentencia);
                Assert.Throws<COMException>(() => g_padse.EjecutarSQL(new object[] { "INSERT 1" }, out g_salida, out g_error));
                Assert.Equal(1, oSentencia.g_veces);
                Assert.Equal(0, g_padse.EjecutarSQL(new object[] { "SELECT 1" }, out g_salida, out g_error));
                Console.SetOut(oEscritura);
                // The printed line "AS_ApplyUpdates PERDIDA 2;Luis" matches the prefix; a single
                // 2;Luis afterwards shows the write was not repeated.
                Assert.Throws<COMException>(() => g_padse.AS_ApplyUpdates("PERDIDA", "2;Luis", 0, out g_cantidad, ref g_owner));
                Assert.Equal("1;Ana\n2;Luis", Leer("PERDIDA"));
            }
            finally
            {
                // Console.Out is process-wide, so it is restored even when an assertion fails.
                Console.SetOut(oSalida);
            }
        }

        [Fact]
        public void ProgramLogin_sin_servidor_devuelve_0_con_el_texto_del_fallo()
        {
            Ingresar();
            g_host.Close();
            // With the host closed, ProgramLogin is asserted to return 0 but still fill g_error
            // with the failure text.
            Assert.Equal(0, g_padse.ProgramLogin(new object[] { "ana", "clave" }, out g_salida, out g_error));
            Assert.False(string.IsNullOrEmpty(g_error));
        }

        [Fact]
        public void AS_DataRequest_con_Data_que_no_es_un_arreglo_lanza_COMException()
        {
            Midas.IAppServer oAppServer = Escribir("DATOS", "1;Ana");
            // The string "1" is not an array, and the call is asserted to throw COMException.
            Assert.Throws<COMException>(() => oAppServer.AS_DataRequest("DATOS", "1"));
        }

        #endregion
    }
}
