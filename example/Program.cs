/*
 * Drives KBiFamil from the command line, with server, service, user and password taken from args 0
 * to 3 and defaulting to localhost:8523, KBiFamilWCF and empty strings. It logs in, prints the
 * code, output and error, asks for the server date only when the login returned 0, and then
 * disposes the client.
 */
using System;
using KBiFamilBD;


namespace KBiFamilEjemplo
{
    // Hace la parte del cliente COM: crea KBiFamil, se conecta, ingresa, pide la fecha del servidor y cierra.
    public static class Program
    {
        public static void Main(string[] args)
        {
            string pStServidor = args.Length > 0 ? args[0] : "localhost:8523";
            string pStServicio = args.Length > 1 ? args[1] : "KBiFamilWCF";
            object[] aoLogin = { args.Length > 2 ? args[2] : "", args.Length > 3 ? args[3] : "" };

            KBiFamil oKBi = new KBiFamil();
            oKBi.Set_Appserver(pStServidor, pStServicio);
            object oDataOut;
            string pStError;
            int iRet = oKBi.ProgramLogin(aoLogin, out oDataOut, out pStError);
            Console.WriteLine("ProgramLogin: " + iRet + " [" + string.Join(", ", oDataOut as object[] ?? new[] { oDataOut }) + "] " + pStError);
            if (iRet == 0)
                Console.WriteLine("BuscarFechaServidor: " + oKBi.BuscarFechaServidor());
            oKBi.Dispose();
        }
    }
}
