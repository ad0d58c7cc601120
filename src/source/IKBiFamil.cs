/*
 * Declares the COM-visible contract that KBiFamil exposes to COM clients. It covers setting the
 * service endpoint and logging in, plus the generic, server-date, program-path, RMT, company and
 * SQL operations that are forwarded to the remote service.
 */
using System;
using System.Runtime.InteropServices;


namespace KBiFamilBD
{
    [ComVisible(true), Guid("D55C336E-E7A0-4DEA-BF32-C5D681D53750")]
    public interface IKBiFamil
    {
        void Set_Appserver(string valueA, string valueB);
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
