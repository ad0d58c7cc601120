/*
 * Exposes a COM object that passes each call to a WCF channel and turns every failure into a
 * COMException for the COM caller. Set_Appserver must run first, because it builds the channel in
 * com. ProgramLogin saves its input so that InicializaServer can rebuild the channel and log in
 * again with the same values. Some methods catch communication or timeout errors, reconnect this
 * way and retry the call once. Others report the error using the inactivity text in Message.
 * Dispose closes the channel, or aborts it if it has faulted.
 */
using System;
using System.Runtime.InteropServices;
using KactusDiscovery;
using Midas;
using System.ServiceModel;


namespace KBiFamilBD
{
    [ComVisible(true), Guid("D9B00765-4F3A-4412-84A3-068C098AC8FE"), ClassInterface(ClassInterfaceType.AutoDual), ProgId("KBiFamilBD.KBiFamil")]
    public class KBiFamil : IKBiFamil, IAppServer, IDisposable
    {
        /// <summary>
        /// Proxy for the remote service. It stays null until Set_Appserver runs and gets a new
        /// instance on every Set_Appserver call. Dispose casts it to IClientChannel.
        /// </summary>
        ServiceReference.IKBiFamilWCF com;
         

        /// <summary>
        /// g_data_in, g_valueA and g_valueB hold the last login input and endpoint values so
        /// InicializaServer can replay them; g_data_out and g_Txterror receive the output of that
        /// replayed login.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;
        private string g_valueA;
        private string g_valueB;
        /// <summary>
        /// Spanish text telling the user the inactivity time was exceeded and asking them to sign
        /// in again. Several methods append it to the exception type name when a call fails with a
        /// communication error or a timeout.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        public KBiFamil()
        {
        }



        /// <summary>
        /// Rebuilds the channel from the stored endpoint values and repeats the last login.
        /// ProgramLogin returns 1 instead of throwing when it hits communication or timeout errors,
        /// so a failed reconnect shows up here as a COMException carrying the login's error text.
        /// </summary>
        private void InicializaServer()
        {

            Set_Appserver(g_valueA, g_valueB);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }


        /// <summary>
        /// Saves the arguments before creating the channel, so that a later InicializaServer call
        /// rebuilds the channel against the same endpoint.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
   
            g_valueA = valueA;
            g_valueB = valueB;
            com = new ServiceWrapper<ServiceReference.IKBiFamilWCF>(valueA, valueB).Channel;

        }

        

       

        /// <summary>
        /// Returns DBNull.Value when the service returns null, so the COM caller receives a null
        /// variant rather than an empty one.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object objAS_ApplyUpdates;

            // FaultException derives from CommunicationException, so its catch must come first;
            // otherwise service-side faults would trigger a reconnect and retry. Retries run
            // inside a catch block, so if the second attempt fails, that exception reaches the
            // caller unwrapped.
            try
            {
                objAS_ApplyUpdates = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (objAS_ApplyUpdates == null)
                    return DBNull.Value;
                else
                    return objAS_ApplyUpdates;

               
            }
            catch (FaultException ex)
            {

                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                objAS_ApplyUpdates = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (objAS_ApplyUpdates == null)
                    return DBNull.Value;
                else
                    return objAS_ApplyUpdates;
                
            }
            catch (TimeoutException)
            {
                InicializaServer();
                objAS_ApplyUpdates = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (objAS_ApplyUpdates == null)
                    return DBNull.Value;
                else
                    return objAS_ApplyUpdates;
                
            }
            catch (Exception exception)
            {
                // The type name and the message are joined with no separator between them.
                throw new COMException(exception.GetType().FullName + exception.Message);
            }

        }

        /// <summary>
        /// The contract takes Params as object[], so the value is normalised first. DBNull becomes
        /// "" and any non-array value is wrapped. For example, DBNull gives {""}, 5 gives {5}, and
        /// an existing object[] is passed through unchanged.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            object oRet;


            // Turns a null command text into an empty string before sending.
            if (CommandText == null)
                CommandText = "";

            if (Params is System.DBNull)
                Params = "";

            object[] aoParam;
            if ((Params is object[]) && !(Params is System.DBNull))          
                aoParam = (object[])Params;
            else
            {
                aoParam = new object[1];
                aoParam[0] = Params;
            }
                

           
            try
            {
                oRet = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref aoParam, ref OwnerData);
                // Resets the caller's Params to "" after every successful call; any parameters the
                // service wrote back into aoParam are not returned.
                Params = "";
                return oRet;
            }
            catch (FaultException ex)
            {

                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                oRet = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref aoParam, ref OwnerData);
                Params = "";
                return oRet;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                oRet = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref aoParam, ref OwnerData);
                Params = "";
                return oRet;
            }
            catch (Exception exception)
            {
                throw new COMException(exception.GetType().FullName + exception.Message);
            }
        }
        
      


        /// <summary>
        /// Non-DBNull Data is cast to object[] before the try. A value that is not an array
        /// therefore throws InvalidCastException straight to the caller instead of a COMException.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {

            object[] aoData;

            if (!(Data is System.DBNull))
                aoData = (object[])Data;
            else
            {
                aoData = new object[1];
                aoData[0] = "";
            }


            try
            {
                return com.AS_DataRequest(ProviderName, aoData);
            }
            
            catch (FaultException ex)
            {

                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, aoData);

            }
            catch (TimeoutException ex)
            {

                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception exception)
            {
                throw new COMException(exception.GetType().FullName + exception.Message);
            }
        }

        /// <summary>
        /// Asks the service for its provider names. Only a communication error triggers a reconnect
        /// and a single retry.
        /// </summary>
        public object AS_GetProviderNames()
        {

            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {

                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();

            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception exception)
            {
                throw new COMException(exception.GetType().FullName + exception.Message);
            }
        }


        
       
        /// <summary>
        /// Passes OwnerData by reference to the service, so any change the service makes to it
        /// reaches the caller. Communication errors cause a reconnect and one retry.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {

            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {

                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);

            }
            catch (TimeoutException ex)
            {

                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception exception)
            {
                throw new COMException(exception.GetType().FullName + exception.Message);
            }
        }

        /// <summary>
        /// Passes Row and RequestType straight to the service without changing them. Only
        /// communication errors are retried after a reconnect.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {

            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {

                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);

            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception exception)
            {
                throw new COMException(exception.GetType().FullName + exception.Message);
            }
        }

        /// <summary>
        /// Never reconnects. A communication error becomes a COMException carrying only that
        /// error's message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {

            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {

                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {

                throw new COMException(ex.Message);


            }
            catch (TimeoutException ex)
            {

                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception exception)
            {
                throw new COMException(exception.GetType().FullName + exception.Message);
            }
        }



        /// <summary>
        /// Saves the raw input before casting it, so InicializaServer can replay this login later.
        /// Communication errors and timeouts do not throw. Instead the method returns 1, sets
        /// p_data_out to the boxed integer 0 and puts the error message in p_txtError.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {

            object[] aoDataOut;
            
            try
            {
                
                g_data_in = p_data_in;
                // If p_data_in is not an object[], the cast fails inside the try; the general
                // catch then reports it using only the message.
                object[] aoDataIN = (object[])p_data_in;

                int iRet = com.ProgramLogin( aoDataIN, out aoDataOut, out p_txtError);
                p_data_out = aoDataOut;
                return iRet;
            }
            catch (FaultException ex)
            {

                throw new COMException( ex.Message);
            }
            catch (CommunicationException ex) 
            {

                // The return value 1 is the failure code that InicializaServer checks for.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
                
            }

            catch (TimeoutException ex)
            {

                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (Exception exception)
            {
                throw new COMException(exception.Message);
            }
        }

        /// <summary>
        /// DBNull input becomes {""} so the contract always receives an array. Other values are
        /// cast outside the try, so a value that is not an array throws InvalidCastException
        /// unwrapped.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] aodata_in;

            if (pDataIN is System.DBNull)
            {
                aodata_in = new object[1];
                aodata_in[0] = "";
            }
            else
                aodata_in = (object[])pDataIN;

            // Never reconnects. Both communication errors and timeouts are reported with the
            // inactivity text.
            try
            {
                object[] aodata_out;
                int iRet = com.Generic(aodata_in, out aodata_out);
                pDataOUT = aodata_out;
                return iRet;
            }
            catch (FaultException ex)
            {

                throw new COMException( ex.Message);
            }
            catch (CommunicationException ex)
            {

                throw new COMException(ex.GetType().FullName + Message); 
            }
            catch (TimeoutException ex)
            {

                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception exception)
            {
                throw new COMException(exception.GetType().FullName + exception.Message);
            }
        }
        

        /// <summary>
        /// Returns the date and time reported by the service. In the error messages, the type name
        /// and the text are separated by two spaces.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            


            }

            catch (FaultException ex)
            {

                throw new COMException(ex.Message);
            }

            catch (CommunicationException ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + Message);
            }

            catch (Exception exception)
            {
                throw new COMException(exception.GetType().FullName + "  " + exception.Message);
            }
        }

        /// <summary>
        /// Sends the code to the service without any retry. Every failure becomes a COMException.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {

                com.ActualizarSalidas(pStCodProg);


            }

            catch (FaultException ex)
            {

                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception exception)
            {
                throw new COMException(exception.GetType().FullName + "  " + exception.Message);
            }
        }
      
        
        /// <summary>
        /// Casts the program argument to object[] inside the try, so a bad argument becomes a
        /// COMException. pDataOUT receives the array the service returns.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] aodataout;
                object[] aArrPrograma = (object[])pArrPrograma;

                
                com.BuscarPathProgramaArreglo(aArrPrograma, pStParams, pStTipUsua, pStCodUsua, out aodataout);
                pDataOUT = aodataout;
              }
            

            catch (FaultException ex)
            {

                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception exception)
            {
                throw new COMException(exception.GetType().FullName + "  " + exception.Message);
            }
        }
        
        /// <summary>
        /// Returns the service's integer result unchanged, with no reconnect on failure.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] adata_in = (object[])pDataIN;
                return com.GenerarRMT(adata_in);
            }
            catch (FaultException ex)
            {

                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception exception)
            {
                throw new COMException(exception.GetType().FullName + "  " + exception.Message);
            }
        }

        /// <summary>
        /// Sends the input array to the service. Communication and timeout errors are reported with
        /// the inactivity text.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] adata_in = (object[])pDataIN;
                com.AsignaEmpresa(adata_in);

            }
            catch (FaultException ex)
            {

                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception exception)
            {
                throw new COMException(exception.GetType().FullName + "  " + exception.Message);
            }
        }

        /// <summary>
        /// The input is cast inside the try, so a value that is not an array is reported through
        /// the general catch. Communication errors and timeouts reconnect, cast again and retry
        /// once.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            object[] aodataout;
            int iRet ;
                    

            try
            {
                object[] adata_in = (object[])pDataIN;
                iRet = com.EjecutarSQL(adata_in, out aodataout, out pStError);
                pDataOUT = aodataout;
                return iRet;
            }
            catch (FaultException ex)
            {

                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object[] aoDatain = (object[])pDataIN;
                iRet = com.EjecutarSQL(aoDatain, out aodataout, out pStError);
                pDataOUT = aodataout;
                return iRet;
            }
            catch (TimeoutException)
            {

                InicializaServer();
                object[] aoDatain = (object[])pDataIN;
                iRet = com.EjecutarSQL(aoDatain, out aodataout, out pStError);
                pDataOUT = aodataout;
                return iRet;
            }
            catch (Exception exception)
            {
                throw new COMException(exception.GetType().FullName + "  " + exception.Message);
            }
        }
        
     
  

        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Does nothing if Set_Appserver never ran. A faulted WCF channel throws if Close is called
        /// on it, so in that case it is aborted and the method returns right away; a healthy
        /// channel is closed gracefully.
        /// </summary>
        public void Dispose()
        {
           

            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                    return;
                }
                ((IClientChannel)com).Close();
            }
        }

    }
}
