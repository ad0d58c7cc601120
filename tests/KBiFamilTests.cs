/*
 * Runs the library's KBiFamil against the KBiFamilServer host from stubs, over net.tcp in the same
 * process. xUnit builds a new instance of the class for each test, so the constructor picks a free
 * loopback port, opens a host there and points the client at it, and Dispose tears both down. Most
 * tests log in first through the Login helpers, because that host faults every other call made
 * before ProgramLogin. ReiniciarServidor reopens the host on the same port to drop the session
 * while the host's static rows stay.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KBiFamilBD;
using Xunit;


namespace KBiFamilBD.Tests
{
    // Cada prueba levanta el servidor sustituto en un puerto local y usa KBiFamil como lo hace el cliente COM.
    public class KBiFamilTests : IDisposable
    {
        private readonly string g_servidor;
        private ServiceHost g_host;
        private readonly KBiFamil g_kbi = new KBiFamil();

        public KBiFamilTests()
        {
            // Port 0 lets the OS choose a free port, and the listener is stopped right away so
            // that the host can bind that port.
            TcpListener oPuerto = new TcpListener(IPAddress.Loopback, 0);
            oPuerto.Start();
            g_servidor = "localhost:" + ((IPEndPoint)oPuerto.LocalEndpoint).Port;
            oPuerto.Stop();
            g_host = KBiFamilServer.Servidor.Abrir(g_servidor, "KBiFamilWCF");
            g_kbi.Set_Appserver(g_servidor, "KBiFamilWCF");
        }

        public void Dispose()
        {
            g_kbi.Dispose();
            // Abort closes the host at once, without waiting for the client's open session to end.
            g_host.Abort();
        }

        private int Login(string pStClave, out object[] aoDataOut, out string pStError)
        {
            object oDataOut;
            // The user is always ADMIN, and the host accepts any non-empty user and password, so
            // an empty pStClave takes the rejected path, which returns 1.
            int iRet = g_kbi.ProgramLogin(new object[] { "ADMIN", pStClave }, out oDataOut, out pStError);
            aoDataOut = (object[])oDataOut;
            return iRet;
        }

        private void Login()
        {
            object[] aoDataOut;
            string pStError;
            Assert.Equal(0, Login("clave", out aoDataOut, out pStError));
        }

        /// <summary>
        /// The session and its logged-in user are lost, but the host keeps its provider rows and
        /// parameters in static dictionaries, so data written before the restart can still be read.
        /// </summary>
        private void ReiniciarServidor()
        {
            g_host.Abort();
            g_host = KBiFamilServer.Servidor.Abrir(g_servidor, "KBiFamilWCF");
        }

        [Fact]
        public void ConectaYEntraConElUsuario()
        {
            object[] aoDataOut;
            string pStError;
            Assert.Equal(0, Login("clave", out aoDataOut, out pStError));
            Assert.Equal(new object[] { "ADMIN" }, aoDataOut);
        }

        [Fact]
        public void LoginRechazadoDevuelveUnoYElError()
        {
            object[] aoDataOut;
            string pStError;
            Assert.Equal(1, Login("", out aoDataOut, out pStError));
            Assert.Contains("clave no valido", pStError);
            Assert.Empty(aoDataOut);
            g_host.Abort();
            object oDataOut;
            // With the host gone, the test expects ProgramLogin to report the failure as 1 rather
            // than throw.
            Assert.Equal(1, g_kbi.ProgramLogin(new object[] { "ADMIN", "clave" }, out oDataOut, out pStError));
        }

        [Fact]
        public void LlamadaSinLoginLlegaComoCOMExceptionConElTextoDelServidor()
        {
            object oDataOut;
            // The host throws a FaultException because no login was made, and the client is
            // expected to raise it as a COMException that keeps the server's text.
            COMException ex = Assert.Throws<COMException>(() => g_kbi.Generic(new object[] { "a" }, out oDataOut));
            Assert.Contains("Debe ingresar con ProgramLogin", ex.Message);
        }

        [Fact]
        public void ServidorMidasGuardaYDevuelveRegistros()
        {
            Login();
            object oOwner = null;
            int iErrores;
            // The host returns null here, which the client is expected to hand back as
            // DBNull.Value. The delta is split on newlines into three rows stored under CLIENTES.
            Assert.Equal(DBNull.Value, g_kbi.AS_ApplyUpdates("CLIENTES", "uno\ndos\ntres", -1, out iErrores, ref oOwner));

            int iRecs;
            object oParams = DBNull.Value;
            // With Count 2, RecsOut is Min(2, 3) = 2, so the first two rows come back joined.
            // Whatever oParams holds, whether DBNull, a string or an array, the test expects it to
            // come back as "".
            Assert.Equal("uno\ndos", g_kbi.AS_GetRecords("CLIENTES", 2, out iRecs, 0, null, ref oParams, ref oOwner));
            Assert.Equal(2, iRecs);
            Assert.Equal("", oParams);
            oParams = "escalar";
            // A Count of -1 means all rows, so RecsOut is 3.
            Assert.Equal("uno\ndos\ntres", g_kbi.AS_GetRecords("CLIENTES", -1, out iRecs, 0, "", ref oParams, ref oOwner));
            Assert.Equal("", oParams);
            oParams = new object[] { "a", 1 };
            g_kbi.AS_GetRecords("CLIENTES", -1, out iRecs, 0, "", ref oParams, ref oOwner);
            Assert.Equal("", oParams);

            // Row is a zero-based index into the stored list, so 1 gives "dos".
            Assert.Equal("dos", g_kbi.AS_RowRequest("CLIENTES", 1, 0, ref oOwner));
            Assert.Contains("CLIENTES", ((string)g_kbi.AS_GetProviderNames()).Split(','));
        }

        [Fact]
        public void ServidorMidasEjecutaYPideDatos()
        {
            Login();
            object oOwner = null;
            // Nothing has been executed for EXEC yet, so the host's TryGetValue leaves null.
            Assert.Null(g_kbi.AS_GetParams("EXEC", ref oOwner));
            object oParams = "p1";
            g_kbi.AS_Execute("EXEC", "UPDATE", ref oParams, ref oOwner);
            Assert.Equal("p1", g_kbi.AS_GetParams("EXEC", ref oOwner));
            Assert.Equal("a,b", g_kbi.AS_DataRequest("EXEC", new object[] { "a", "b" }));
            // DBNull joins to "", which matches the single empty string that Generic shows DBNull
            // is sent as.
            Assert.Equal("", g_kbi.AS_DataRequest("EXEC", DBNull.Value));
        }

        [Fact]
        public void ProveedorDesconocidoLlegaComoCOMException()
        {
            Login();
            object oParams = DBNull.Value, oOwner = null;
            int iRecs;
            // The host's Proveedor faults with the provider name in its message.
            COMException ex = Assert.Throws<COMException>(() => g_kbi.AS_GetRecords("NO_EXISTE", -1, out iRecs, 0, "", ref oParams, ref oOwner));
            Assert.Contains("NO_EXISTE", ex.Message);
        }

        [Fact]
        public void GenericEnviaDBNullComoCadenaVacia()
        {
            Login();
            object oDataOut;
            // The host echoes pDataIN and returns its length.
            Assert.Equal(2, g_kbi.Generic(new object[] { "a", 3 }, out oDataOut));
            Assert.Equal(new object[] { "a", 3 }, oDataOut);
            Assert.Equal(1, g_kbi.Generic(DBNull.Value, out oDataOut));
            Assert.Equal(new object[] { "" }, oDataOut);
        }

        [Fact]
        public void LlamadasKactusDelPrograma()
        {
            Login();
            // The host returns its own DateTime.Now, so a one-minute window on either side is
            // enough because both ends run on the same machine.
            Assert.InRange(g_kbi.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));

            TextWriter oConsola = Console.Out;
            StringWriter oSalida = new StringWriter();
            // The host's ActualizarSalidas only writes "user: call" to the console, and because
            // the host runs in this process, its line lands in the swapped writer. The finally
            // block restores the console even if the call throws.
            Console.SetOut(oSalida);
            try
            {
                g_kbi.ActualizarSalidas("NOMINA");
            }
            finally
            {
                Console.SetOut(oConsola);
            }
            Assert.Contains("ADMIN: ActualizarSalidas NOMINA", oSalida.ToString());

            object oDataOut;
            g_kbi.BuscarPathProgramaArreglo(new object[] { "NOMINA" }, "-p", "A", "ADMIN", out oDataOut);
            // The host joins its assembly's folder, the program name plus ".exe", a space and the
            // parameters.
            Assert.EndsWith("NOMINA.exe -p", (string)((object[])oDataOut)[0]);

            Assert.Equal(0, g_kbi.GenerarRMT(new object[] { "RMT" }));
            // The host returns 1 only for a null or empty array.
            Assert.Equal(1, g_kbi.GenerarRMT(new object[0]));
        }

        [Fact]
        public void EjecutarSQLConLaEmpresaAsignada()
        {
            Login();
            // The company is kept per session, and EjecutarSQL echoes the sentence together with
            // it.
            g_kbi.AsignaEmpresa(new object[] { "420" });
            object oDataOut;
            string pStError;
            Assert.Equal(0, g_kbi.EjecutarSQL(new object[] { "SELECT 1" }, out oDataOut, out pStError));
            Assert.Equal(new object[] { "SELECT 1", "420" }, oDataOut);
            Assert.Equal(1, g_kbi.EjecutarSQL(new object[] { "" }, out oDataOut, out pStError));
            Assert.Contains("vacia", pStError);
        }

        [Fact]
        public void SesionPerdidaReconectaDondeElCodigoLoDice()
        {
            Login();
            object oOwner = null, oParams = DBNull.Value, oDataOut;
            int iRecs;
            g_kbi.AS_ApplyUpdates("PERDIDA", "fila", -1, out iRecs, ref oOwner);
            ReiniciarServidor();
            // Rows written before the restart survive in static state, and the new session can
            // only serve this call after a fresh ProgramLogin, so the test expects AS_GetRecords
            // to reconnect and log in again.
            Assert.Equal("fila", g_kbi.AS_GetRecords("PERDIDA", -1, out iRecs, 0, "", ref oParams, ref oOwner));
            ReiniciarServidor();
            // After the second restart, Generic is expected to fail with the inactivity message
            // instead of reconnecting.
            COMException ex = Assert.Throws<COMException>(() => g_kbi.Generic(new object[] { "a" }, out oDataOut));
            Assert.Contains("tiempo de inactividad", ex.Message);
        }

        [Fact]
        public void SesionPerdidaConLoginRechazadoDevuelveElError()
        {
            object[] aoDataOut;
            string pStError;
            Login("", out aoDataOut, out pStError);
            ReiniciarServidor();
            object oOwner = null, oParams = DBNull.Value;
            int iRecs;
            // The reconnect replays the rejected credentials, so the test expects the login's
            // rejection text to surface as a COMException.
            COMException ex = Assert.Throws<COMException>(() => g_kbi.AS_GetRecords("PERDIDA", -1, out iRecs, 0, "", ref oParams, ref oOwner));
            Assert.Contains("clave no valido", ex.Message);
        }

        [Fact]
        public void DisposeCierraElCanal()
        {
            Login();
            g_kbi.Dispose();
            // Once the client is disposed, any further call is expected to fail as a COMException.
            Assert.Throws<COMException>(() => g_kbi.BuscarFechaServidor());
        }
    }
}
