/*
 * Exposes the service contract IKRlVisdmWCF to COM callers as one object. Each method turns COM
 * variants into the object[] shapes the contract expects, forwards the call over the channel in
 * com, and turns failures into COMException. Set_Appserver has to run first to build the channel,
 * and ProgramLogin then records the login data. On a CommunicationException, every AS_ method
 * except AS_Execute calls InicializaServer and repeats its call once; InicializaServer rebuilds
 * the channel from the stored Set_Appserver arguments and replays the stored login. The other
 * methods report communication failures and timeouts as a COMException carrying the inactivity
 * message.
 */
using KRlVisdmBD.ServiceReference;
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;

namespace KRlVisdmBD
{
    /// <summary>
    /// Registered for COM under the ProgId and GUID shown, and AutoDual exposes the public methods
    /// through a dual interface. Callers of IKRlVisdm and of Midas.IAppServer reach the same
    /// channel and stored login state.
    /// </summary>
    [ComVisible(true),
    ClassInterface(ClassInterfaceType.AutoDual),
  Guid("85E8F6DD-338B-4E40-A987-FFC4A1BFBE27"),
  ProgId("KRlVisdmBD.KRlVisdm")]
    public class KRlVisdm : IKRlVisdm, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Channel to the service, created by Set_Appserver and replaced on every reconnect. It is
        /// null until Set_Appserver runs, so an earlier call fails with NullReferenceException,
        /// which the generic catch branches turn into a COMException.
        /// </summary>
        private  IKRlVisdmWCF com;
        #region Manejo de Reinicio desde el cliente
        /// <summary>
        /// Last input passed to ProgramLogin, kept so InicializaServer can log in again with the
        /// same data after the channel is rebuilt.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Receive the outputs of the login replayed by InicializaServer. Only g_Txterror is read
        /// afterwards, as the text of the COMException when that login fails.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Arguments of the last Set_Appserver call, reused by InicializaServer to build a new
        /// channel with the same arguments.
        /// </summary>
        private string g_valueA;
        private string g_valueB;
        /// <summary>
        /// Appended to COMException texts for timeouts, and outside the retrying AS_ methods also
        /// for communication failures. It tells the user the inactivity time was exceeded and asks
        /// them to log in again.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        #endregion

        #region Miembros de Midas.IAppServer
        /// <summary>
        /// Forwards the update package and returns the service's result, turning a null result into
        /// DBNull.Value so a COM caller gets a Null variant. ErrorCount and OwnerData come from
        /// whichever call succeeds.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object result;
            try
            {
                result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                    return System.DBNull.Value;
                return result;
            }
            catch (FaultException e)
            {
                // FaultException derives from CommunicationException, so it has to be caught
                // first. Otherwise faults reported by the server would trigger a reconnect instead
                // of reaching the caller with the server's message.
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // Reconnect, log in again, then retry exactly once. Exceptions from
                // InicializaServer or from the retried call are thrown inside this catch block, so
                // the catch clauses below do not handle them and they reach the caller as thrown.
                InicializaServer();
                result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                    return System.DBNull.Value;
                return result;
            }
            catch (TimeoutException e1)
            {
                // TimeoutException is not a CommunicationException, so a timed-out call is not
                // retried; the caller gets the exception type name and the inactivity message.
                throw new COMException(e1.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                // Any other failure reaches COM as its type name directly followed by its message,
                // with no separator between them.
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Normalises the COM arguments before the call. A null CommandText becomes an empty
        /// string, and Params always travels as an object[]: DBNull becomes {""}, any other
        /// non-array value v becomes {v}, and an existing array is passed as is.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            object result;
            if (CommandText == null)
                CommandText = "";
            if (Params is System.DBNull)
                Params = "";
            object[] objPar;
            if (Params is object[] && !(Params is System.DBNull))
                objPar = (object[])Params;
            else
            {
                objPar = new object[1];
                objPar[0] = Params;
            }
            try
            {
                result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objPar, ref OwnerData);
                // Params is set to an empty string after the call, so the COM caller's Params
                // comes back as "" and whatever the service wrote into objPar is not returned to
                // it.
                Params = "";
                return result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();

                result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objPar, ref OwnerData);
                Params = "";
                return result;
            }
            catch (TimeoutException e1)
            {
                throw new COMException(e1.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// A DBNull Data is replaced by a one-element array holding an empty string; any other
        /// value is cast to object[]. That cast runs before the try, so a value of another type
        /// raises InvalidCastException, which is not converted to COMException.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] objDatos;
            if (!(Data is System.DBNull))
                objDatos = (object[])Data;
            else
            {
                objDatos = new object[1];
                objDatos[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, objDatos);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // Sends the same objDatos again once InicializaServer has rebuilt the channel and
                // logged in.
                return com.AS_DataRequest(ProviderName, objDatos);
            }
            catch (TimeoutException e1)
            {
                throw new COMException(e1.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Returns the service's answer unchanged, with the same reconnect-and-retry-once handling
        /// as the other retrying AS_ methods.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException e1)
            {
                throw new COMException(e1.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// OwnerData is sent by reference and holds the value returned by the service after a
        /// successful call.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException e1)
            {
                throw new COMException(e1.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Forwards Row and RequestType without conversion; unlike AS_DataRequest and
        /// AS_GetRecords, no DBNull or array handling is applied.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException e1)
            {
                throw new COMException(e1.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// The only AS_ method that does not reconnect. A CommunicationException reaches the caller
        /// as a COMException with its own message, and the command is not run again.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException eComm)
            {
                throw new COMException(eComm.Message);
            }
            catch (TimeoutException e1)
            {
                throw new COMException(e1.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }
        #endregion
        #region Miembros de IKRlVisdm
        /// <summary>
        /// Logs in through the service and returns its status code; InicializaServer treats any
        /// value other than 0 as a failed login. p_data_in must hold an object[], otherwise the
        /// cast fails and the generic branch reports it.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            int result;
            try
            {
                // Stored before the call so InicializaServer can replay this same login after the
                // channel is rebuilt.
                g_data_in = p_data_in;
                object[] objDatos = (object[])p_data_in;
                object[] objResult;
                result = com.ProgramLogin(objDatos, out objResult, out p_txtError);
                p_data_out = objResult;
                return result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException eComm)
            {
                if (((IClientChannel)com).State != CommunicationState.Opened)
                { 
                    throw new COMException(eComm.Message);
                }
                else
                {
                    throw new COMException(eComm.Message);
                }
            }
            catch (TimeoutException e1)
            {
                // A timeout is not thrown here. The caller gets -1, an empty output array and the
                // timeout's message in p_txtError, so a replayed login that times out makes
                // InicializaServer throw a COMException carrying that message.
                p_data_out = new object[0];
                p_txtError = e1.Message;
                return -1;
            }
            catch (Exception e)
            {
                // Unlike the other methods, only the message is passed on, without the exception
                // type name.
                throw new COMException(e.Message);
            }
        }

        
        /// <summary>
        /// A DBNull input is sent as {""}; any other value must be an object[]. That cast runs
        /// before the try, so its InvalidCastException reaches the caller unconverted.
        /// Communication failures are not retried here.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            int result;
            object[] objDatos;
            if (pDataIN is System.DBNull)
            {
                objDatos = new object[1];
                objDatos[0] = "";
            }
            else
                objDatos = (object[])pDataIN;
            try
            {
                object[] objResult;
                result = com.Generic(objDatos, out objResult);
                pDataOUT = objResult;
                return result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // Reported with the type name and the inactivity message rather than the
                // exception's own text, the same as a timeout.
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (TimeoutException e1)
            {
                throw new COMException(e1.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Returns the date and time reported by the service. This method and the ones after it
        /// separate the type name from the text with two spaces.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e1)
            {
                throw new COMException(e1.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }

        }

        /// <summary>
        /// Passes the program code string to the service unchanged; no check is applied to
        /// pStCodProg before it is sent.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e1)
            {
                throw new COMException(e1.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// pArrPrograma is cast inside the try, so a value of another type becomes a COMException
        /// naming InvalidCastException. The service's output array is returned as pDataOUT.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] objPrograma = (object[])pArrPrograma;
                object[] objDatos;
                com.BuscarPathProgramaArreglo(objPrograma, pStParams, pStTipUsua, pStCodUsua, out objDatos);
                pDataOUT = objDatos;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e1)
            {
                throw new COMException(e1.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Returns the service's integer result as is; the input cast is inside the try, so a
        /// non-array input ends in the generic branch.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] objDatos = (object[])pDataIN;
                return com.GenerarRMT(objDatos);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e1)
            {
                throw new COMException(e1.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Sends the object[] input and returns nothing. A communication error surfaces as a
        /// COMException, since no reconnect is attempted.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] objDatos = (object[])pDataIN;
                com.AsignaEmpresa(objDatos);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e1)
            {
                throw new COMException(e1.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Returns the service's status code and passes through its output array and error text.
        /// This wrapper neither checks nor changes pStError.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] objDatos = (object[])pDataIN;
                object[] objResult;
                int result = com.EjecutarSQL(objDatos, out objResult, out pStError);
                pDataOUT = objResult;
                return result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e1)
            {
                throw new COMException(e1.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        #endregion

        #region Metodos Publicos
        /// <summary>
        /// Parameterless so COM can create instances through the ProgId; the object cannot make
        /// calls until Set_Appserver has run.
        /// </summary>
        public KRlVisdm()
        {
        }

        /// <summary>
        /// Rebuilds the channel from the last Set_Appserver arguments and replays the last
        /// ProgramLogin input. A nonzero login status throws a COMException with the login's error
        /// text, so the calling AS_ method never reaches its retry.
        /// </summary>
        void InicializaServer()
        {
            Set_Appserver(g_valueA, g_valueB);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) != 0)
            {
                throw new COMException(g_Txterror);
            }
        }

        public void Set_Appserver(string valueA, string valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;
            // ServiceWrapper receives both values unchanged; only its Channel is kept, and it
            // becomes the target of every later call.
            com = new ServiceWrapper<IKRlVisdmWCF>(valueA, valueB).Channel;
        }

        void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        #endregion


        #region IDisposable Members

        /// <summary>
        /// A faulted channel is aborted because Close would throw on it; a channel in any other
        /// state is closed normally. Nothing happens when Set_Appserver was never called.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }
            }
        }

        #endregion
    }
}
