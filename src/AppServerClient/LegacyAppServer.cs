/*
 * Exposes a WCF app-server session to COM clients under a fixed ProgId and class GUID,
 * implementing both the Midas provider interface and ILegacyAppServer. Set_Appserver must run
 * first, since every method forwards to the channel it stores in com; ProgramLogin then records
 * its input so the session can be rebuilt. Each method reshapes COM variants into the object
 * arrays the service contract expects and turns WCF failures into COMException. Several methods
 * handle a CommunicationException by calling InicializaServer to rebuild the channel and log in
 * again, then repeating the call once. Dispose closes the channel, or aborts it when faulted.
 */
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;
using System.ServiceModel.Dispatcher;
using KactusDiscovery;

namespace AppServerClient
{
    [ProgId("SellaRix.KNmSsgpp")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("8D619515-4007-4556-872F-7CFB6097B5FA")]
    [ComVisible(true)]
    public class LegacyAppServer : ILegacyAppServer, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Text shown to the COM caller on timeouts and on some communication failures; it is
        /// appended to the exception type name, directly in the AS_ methods and after two spaces in
        /// the later ones.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Service channel built by Set_Appserver; it is null until then, so any call made earlier
        /// fails inside its try, reaches the last catch and is reported as a COMException.
        /// </summary>
        private ServiceReference.IAppServerService com;
        /// <summary>
        /// Login input kept by ProgramLogin and replayed by InicializaServer; g_data_out and
        /// g_Txterror only receive the results of that replay.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;
        private string g_servidor;
        private string g_puerto;



        /// <summary>
        /// Forwards the delta to the service; on CommunicationException it reconnects and applies
        /// it once more, while faults, timeouts and other errors become COMException.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, Object Delta, int MaxErrors, out int ErrorCount, ref Object OwnerData)
        {

            try
            {
                Object oDataSetOut = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value, which COM marshals as a Null variant.
                if (oDataSetOut == null)
                    return DBNull.Value;


                return oDataSetOut;

            }
            catch (FaultException exc)
            {
                // FaultException derives from CommunicationException, so this catch must stay
                // before the next one; otherwise a service-side fault would trigger a reconnect
                // and a second apply.
                throw new COMException(exc.Message);
            }
            catch (CommunicationException exc)
            {
                // The retry sits outside any try, so an exception from InicializaServer or from
                // the second call reaches the COM caller unconverted.
                InicializaServer();
                Object oDataSetOut = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (oDataSetOut == null)
                    return DBNull.Value;


                return oDataSetOut;
            }
            catch (TimeoutException Timeout)
            {
                throw new COMException(Timeout.GetType().FullName + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + exc.Message);
            }
        }


        /// <summary>
        /// Accepts Params as a COM array, a single value or DBNull and always sends an object
        /// array: DBNull becomes [""], a scalar such as 5 becomes [5], and an array is passed
        /// through. Unlike the other methods, it also reconnects and retries on TimeoutException.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // The contract takes a string command, so a null one is sent as an empty string.
            if (CommandText == null)
                CommandText = "";

            if (Params is DBNull)
                Params = "";


            object[] aux;
            if (Params is System.Object[] && !(Params is DBNull))
                aux = (object[])Params;
            else
            {
                aux = new object[1]; //Largo del arreglo
                aux[0] = Params;
            }

            try
            {
                object oRsOut = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref aux, ref OwnerData);
                // Params is reset to an empty string instead of returning aux, so any parameter
                // values the service writes back through the ref array are not passed to the COM
                // caller.
                Params = "";
                return oRsOut;
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException exc)
            {
                InicializaServer();
                object oRsOut = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref aux, ref OwnerData);
                Params = "";
                return oRsOut;
            }
            catch (TimeoutException Timeout)
            {
                // A timeout is handled like a dropped connection here: rebuild the session and
                // repeat the request once.
                InicializaServer();
                object oRsOut = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref aux, ref OwnerData);
                Params = "";
                return oRsOut;
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + exc.Message);
            }

        }

        /// <summary>
        /// Data must be DBNull or an object array; DBNull is sent as a one-element array holding an
        /// empty string.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] aux;
            if (Data is DBNull)
            {
                aux = new object[1]; //Largo del arreglo
                aux[0] = "";
            }
            else
            {
                // This cast runs before the try, so a non-array value raises InvalidCastException
                // directly rather than a COMException.
                aux = (object[])Data;
            }

            try
            {
                return com.AS_DataRequest(ProviderName, aux);
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException exc)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, aux);
            }
            catch (TimeoutException Timeout)
            {
                throw new COMException(Timeout.GetType().FullName + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + exc.Message);
            }
        }


        /// <summary>
        /// Same pattern as AS_GetParams and AS_RowRequest: one reconnect-and-retry on
        /// CommunicationException, COMException for everything else.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException exc)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException Timeout)
            {
                throw new COMException(Timeout.GetType().FullName + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + exc.Message);
            }
        }


        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException exc)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException Timeout)
            {
                throw new COMException(Timeout.GetType().FullName + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + exc.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException exc)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException Timeout)
            {
                throw new COMException(Timeout.GetType().FullName + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + exc.Message);
            }
        }

        /// <summary>
        /// Unlike the other AS_ methods, a communication failure is not retried here; it is
        /// reported as a COMException with the exception's own message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (TimeoutException Timeout)
            {
                throw new COMException(Timeout.GetType().FullName + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + exc.Message);
            }
        }

        /// <summary>
        /// Keeps the server and port so InicializaServer can rebuild the channel on the same
        /// endpoint, then replaces com with a new channel from ServiceWrapper.
        /// </summary>
        public void Set_Appserver(string pStServidor, string pStPuerto)
        {
            g_servidor = pStServidor;
            g_puerto = pStPuerto;
            com = new ServiceWrapper<ServiceReference.IAppServerService>(pStServidor, pStPuerto).Channel;
        }

        /// <summary>
        /// Returns the service's result code; a communication failure or timeout is not thrown but
        /// reported as 0, with the error text in p_txtError and 0 in p_data_out.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the call, even if the login then fails, so InicializaServer can
                // replay the same login input after a dropped connection.
                g_data_in = p_data_in;
                object[] data_out;
                // The COM input must be an object array; any other value fails this cast and ends
                // up as a COMException from the last catch.
                int exito = com.ProgramLogin((object[])p_data_in, out data_out, out p_txtError);
                p_data_out = data_out;
                return exito;

            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException exc)
            {
                p_data_out = 0;
                p_txtError = exc.Message;
                return 0;
            }
            catch (TimeoutException Timeout)
            {
                p_data_out = 0;
                p_txtError = Timeout.Message;
                return 0;
            }
            catch (Exception exc)
            {
                throw new COMException(exc.Message);
            }
        }

        /// <summary>
        /// Generic and the methods after it do not reconnect; a communication failure is reported
        /// as a COMException carrying the inactivity text.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] data_in;
            // DBNull is sent as a one-element array holding an empty string; any other value is
            // cast before the try, so a non-array raises InvalidCastException unconverted.
            if (pDataIN is DBNull)
            {
                data_in = new object[1]; //Largo del arreglo
                data_in[0] = "";
            }
            else
            {
                data_in = (object[])pDataIN;
            }

            try
            {
                object[] data_out;
                int exito = com.Generic(data_in, out data_out);
                pDataOUT = data_out;
                return exito;
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException exc)
            {
                throw new COMException(exc.GetType().FullName + Message);
            }
            catch (TimeoutException Timeout)
            {
                throw new COMException(Timeout.GetType().FullName + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + exc.Message);
            }
        }

        /// <summary>
        /// Returns the server's date and time; each COMException here puts two spaces between the
        /// exception type name and the text.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {

            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Timeout)
            {
                throw new COMException(Timeout.GetType().FullName + "  " + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + exc.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Timeout)
            {
                throw new COMException(Timeout.GetType().FullName + "  " + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + exc.Message);
            }
        }

        /// <summary>
        /// The program array is cast inside the try, so a non-array input is reported as a
        /// COMException; the service's output array is handed back as a plain object.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] data_out;
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out data_out);
                pDataOUT = data_out;
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Timeout)
            {
                throw new COMException(Timeout.GetType().FullName + "  " + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + exc.Message);
            }
        }

        /// <summary>
        /// GenerarRMT and AsignaEmpresa follow the same shape: cast the input to an object array
        /// and wrap every failure in a COMException without reconnecting.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {

            try
            {
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Timeout)
            {
                throw new COMException(Timeout.GetType().FullName + "  " + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + exc.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Timeout)
            {
                throw new COMException(Timeout.GetType().FullName + "  " + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + exc.Message);
            }
        }

        /// <summary>
        /// Returns the service result with any error text in pStError; only a
        /// CommunicationException leads to a reconnect and a single retry.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] data_out;
                int exito = com.EjecutarSQL((object[])pDataIN, out data_out, out pStError);
                pDataOUT = data_out;
                return exito;

            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException exc)
            {
                // The retry rebuilds the session first, so if the re-login reports failure the
                // COMException from InicializaServer is what the caller sees.
                InicializaServer();
                object[] data_out;
                int exito = com.EjecutarSQL((object[])pDataIN, out data_out, out pStError);
                pDataOUT = data_out;
                return exito;
            }
            catch (TimeoutException Timeout)
            {
                throw new COMException(Timeout.GetType().FullName + "  " + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + exc.Message);
            }
        }

        /// <summary>
        /// Rebuilds the session after a dropped connection: a new channel on the stored endpoint,
        /// then ProgramLogin with the stored input, so Set_Appserver and ProgramLogin must both
        /// have been called before.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_puerto);
            // ProgramLogin returns 0 on communication or timeout failures rather than throwing, so
            // such a failure here passes the check below and the caller's retry runs on the new
            // channel.
            int exito = ProgramLogin(g_data_in, out g_data_out, out g_Txterror);

            // A result of 1 stops the retry with the login error text; any other value lets it
            // continue.
            if (exito == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Both branches cast com to IClientChannel, which WCF client channels implement.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                // A faulted WCF channel cannot be closed gracefully, since Close would throw, so
                // it is aborted instead.
                if (((IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }
            }
        }


    }
}
