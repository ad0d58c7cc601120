// Stand-in for the Kactus application server: hosts the library's IKBiFamilWCF contract so that
// KBiFamil can run here. It is not part of the library, checks no accounts and has no database.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KBiFamilBD.ServiceReference;


namespace KBiFamilServer
{
    public static class Servidor
    {
        public static void Main(string[] args)
        {
            ServiceHost oHost = Abrir(args.Length > 0 ? args[0] : "localhost:8523", args.Length > 1 ? args[1] : "KBiFamilWCF");
            Console.WriteLine("Escuchando en " + oHost.BaseAddresses[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        public static ServiceHost Abrir(string pStServidor, string pStServicio)
        {
            ServiceHost oHost = new ServiceHost(typeof(KBiFamilWCF), new Uri("net.tcp://" + pStServidor + "/" + pStServicio));
            oHost.AddServiceEndpoint(typeof(IKBiFamilWCF), new NetTcpBinding(SecurityMode.None), "");
            oHost.Open();
            return oHost;
        }
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KBiFamilWCF : IKBiFamilWCF
    {
        private static readonly Dictionary<string, List<string>> g_proveedores = new Dictionary<string, List<string>>();
        private static readonly Dictionary<string, object> g_parametros = new Dictionary<string, object>();

        private string g_usuario;
        private string g_empresa;

        private void Registrar(string pStLlamada)
        {
            if (g_usuario == null)
                throw new FaultException("Debe ingresar con ProgramLogin antes de llamar " + pStLlamada);
            Console.WriteLine(g_usuario + ": " + pStLlamada);
        }

        private static List<string> Proveedor(string pStProveedor)
        {
            List<string> aFilas;
            if (!g_proveedores.TryGetValue(pStProveedor, out aFilas))
                throw new FaultException("El proveedor " + pStProveedor + " no existe");
            return aFilas;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Console.WriteLine("ProgramLogin");
            pDataOUT = new object[0];
            if (pDataIN == null || pDataIN.Length < 2 || string.IsNullOrEmpty(pDataIN[0] as string) || string.IsNullOrEmpty(pDataIN[1] as string))
            {
                pStError = "Usuario o clave no valido";
                return 1;
            }
            g_usuario = (string)pDataIN[0];
            pDataOUT = new object[] { g_usuario };
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Registrar("AS_ApplyUpdates " + ProviderName);
            lock (g_proveedores)
            {
                if (!g_proveedores.ContainsKey(ProviderName))
                    g_proveedores[ProviderName] = new List<string>();
                g_proveedores[ProviderName].AddRange(((string)Delta).Split('\n'));
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Registrar("AS_GetRecords " + ProviderName);
            lock (g_proveedores)
            {
                List<string> aFilas = Proveedor(ProviderName);
                RecsOut = Count == -1 ? aFilas.Count : Math.Min(Count, aFilas.Count);
                return string.Join("\n", aFilas.Take(RecsOut));
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Registrar("AS_DataRequest " + ProviderName);
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            Registrar("AS_GetProviderNames");
            lock (g_proveedores)
                return string.Join(",", g_proveedores.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Registrar("AS_GetParams " + ProviderName);
            object oParams;
            lock (g_proveedores)
                g_parametros.TryGetValue(ProviderName, out oParams);
            return oParams;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Registrar("AS_RowRequest " + ProviderName + " " + Row);
            lock (g_proveedores)
                return Proveedor(ProviderName)[Convert.ToInt32(Row)];
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Registrar("AS_Execute " + ProviderName + " " + CommandText);
            lock (g_proveedores)
                g_parametros[ProviderName] = Params;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Registrar("Generic");
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Registrar("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Registrar("ActualizarSalidas " + pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Registrar("BuscarPathProgramaArreglo");
            string pStCarpeta = Path.GetDirectoryName(typeof(KBiFamilWCF).Assembly.Location);
            pDataOUT = pArrPrograma.Select(oPrograma => (object)(Path.Combine(pStCarpeta, oPrograma + ".exe") + " " + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Registrar("GenerarRMT " + (pDataIN == null ? "" : string.Join(",", pDataIN)));
            return pDataIN == null || pDataIN.Length == 0 ? 1 : 0;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Registrar("AsignaEmpresa " + pDataIN[0]);
            g_empresa = (string)pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registrar("EjecutarSQL " + pDataIN[0]);
            pDataOUT = new object[0];
            if (string.IsNullOrEmpty(pDataIN[0] as string))
            {
                pStError = "La sentencia SQL esta vacia";
                return 1;
            }
            pStError = "";
            pDataOUT = new object[] { pDataIN[0], g_empresa };
            return 0;
        }
    }
}
