/*
 * Exposes a remote WCF service to COM clients through one class, KNmJalneno, which implements both
 * the Midas.IAppServer provider methods and the IKNmJalneno methods by forwarding each call over
 * the channel held in com. Set_Appserver must run first to build that channel. ProgramLogin
 * records its input so that InicializaServer can later rebuild the channel and log in again. Each
 * method converts COM-style arguments (DBNull, single values, untyped object) into the object[]
 * shapes the service contract expects, and turns WCF failures into COMException. Some methods also
 * reconnect and retry once after a CommunicationException; most others only report it, and
 * ProgramLogin returns 1 instead.
 */
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;
using KNmJalnenoBD.ServiceReference;
using KactusDiscovery;

namespace KNmJalnenoBD
{
    /// <summary>
    /// The fixed Guid and ProgId are the identity COM clients use to create this class, so changing
    /// either breaks existing registrations; AutoDual exposes the public members through a
    /// generated class interface as well.
    /// </summary>
    [Guid("36C0FCA2-8A27-471E-BF11-996923BD10D4"), ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("KNmJalnenoBD.KNmJalneno")]
    public class KNmJalneno : IKNmJalneno, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Channel to the service; it is null until Set_Appserver runs and is replaced on each
        /// reconnect, so every call uses whichever channel was built last.
        /// </summary>
        IKNmJalnenoWCF com;
        /// <summary>
        /// Text appended to the exception type name when a call times out or loses its connection,
        /// in the methods that don't retry.
        /// </summary>
        string Message ="El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Last input passed to ProgramLogin, kept so InicializaServer can repeat the login after
        /// reconnecting; it is null if no login has happened yet.
        /// </summary>
        object g_data_in;
        /// <summary>
        /// g_data_out and g_Txterror only receive the outputs of the repeated login; g_Txterror
        /// becomes the COMException message if that login fails.
        /// </summary>
        object g_data_out;
        string g_Txterror;
        /// <summary>
        /// Server and port from the last Set_Appserver, reused by InicializaServer to build a fresh
        /// channel to the same endpoint.
        /// </summary>
        string g_servidor;
        string g_puerto;

//*******************************FUNCIONES DE RECONEXION********************************
        private void InicializaServer()
        {
            // A new channel is built first because the old one may be faulted; the contract
            // requires a session, so the stored login is then replayed on the new channel.
            Set_Appserver(g_servidor, g_puerto);
            // A result of 1, whether returned by the service or produced by ProgramLogin's own
            // connection-failure handling, stops the reconnect with the error text as the
            // COMException message.
            if (ProgramLogin(g_data_in,out g_data_out,out g_Txterror)==1)
            {
                throw new  COMException(g_Txterror);
            }
        }
        public void Set_Appserver(string pStServidor, string pStPuerto)
        {
            // Server and port are stored before the channel is built so that a later reconnect
            // reaches the same endpoint.
            g_servidor = pStServidor;
            g_puerto = pStPuerto;
            com  = new ServiceWrapper<KNmJalnenoBD.ServiceReference.IKNmJalnenoWCF>(pStServidor, pStPuerto).Channel;
        }
//***********************************METODOS ADAPTACION ADO***************************************
        public object AS_ApplyUpdates( string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData )
        {
            try
            {
                object resultado = com.AS_ApplyUpdates( ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData );
                // A null result becomes DBNull.Value, so the COM caller gets a DBNull variant
                // rather than a null reference.
                if (resultado == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return resultado;
                }
            }    
            catch(System.ServiceModel.FaultException e)
            {
                // FaultException derives from CommunicationException, so it must be caught first;
                // a fault means the service did answer, so it is reported instead of triggering a
                // reconnect.
                throw new  COMException(e.Message);
            }

            catch (System.ServiceModel.CommunicationException)
            {
                // On a lost connection, rebuild the channel, log in again and retry the call once;
                // this retry runs outside the try, so an exception from it reaches the caller
                // without conversion.
                InicializaServer();

                object resultado = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (resultado == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return resultado;
                }
            }
            catch (TimeoutException e)
            {
                // TimeoutException is not a CommunicationException, so it needs its own catch;
                // here it is reported with the inactivity message rather than retried.
                throw new  COMException( e.GetType().FullName + Message);
            }
            catch(Exception e)
            {
                // Anything else, including a NullReferenceException when Set_Appserver was never
                // called, becomes a COMException whose text is the exception type name joined
                // directly to its message.
                throw new COMException(e.GetType().FullName + e.Message);
            }
         }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params,ref object OwnerData )
        {
            // The service receives an empty string rather than null for missing command text, and
            // a DBNull parameter variant also becomes an empty string before wrapping.
            if (CommandText == null)
            {
               CommandText = "";
            }
            if (Params is System.DBNull)
            {
               Params = "";
            }

            object[] vParametros;
        
            // The contract takes object[] by reference, so a single value is wrapped: a DBNull
            // Params becomes "" and is sent as the one-element array [""], while an array passes
            // through unchanged.
            if (Params is object[])
            {
                vParametros = (object[])(Params);
            }
            else
            {
                vParametros = new object[1];
                vParametros[0] = Params;
            }

            try
            {
                object resultado = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref vParametros, ref OwnerData);
                // Params is reset to an empty string after the call, so the caller gets "" back in
                // Params and not whatever the service wrote into vParametros.
                Params = "";

                return resultado;
            }
            catch(System.ServiceModel.FaultException e)
            {
                throw new  COMException(e.Message);
            }           
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();

                object resultado = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref vParametros, ref OwnerData);
                Params = "";

                return resultado;
            }
            catch(TimeoutException)
            {
                // Unlike the other data methods, a timeout here also reconnects and retries once.
                InicializaServer();

                object resultado = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref vParametros, ref OwnerData);
                Params = "";

                return resultado;            }
            catch(Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_DataRequest( string ProviderName, object Data )
        {
            object[] vDatos;

            // Any non-DBNull Data must already be an object[]; the cast sits before the try, so a
            // wrong type raises InvalidCastException directly rather than a COMException. DBNull
            // is sent as [""].
            if (!(Data is System.DBNull))
            {
                vDatos = (object[])(Data);
            }
            else
            {
                vDatos = new object[1];
                vDatos[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName,vDatos);
            }
            catch(System.ServiceModel.FaultException e)
            {
                throw new  COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();

                return com.AS_DataRequest(ProviderName, vDatos);
            }
            catch (TimeoutException e)
            {
                throw new  COMException( e.GetType().FullName + Message);
            }
            catch(Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch(System.ServiceModel.FaultException e)
            {
                throw new  COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();

                return com.AS_GetProviderNames();
            }
            catch (TimeoutException e)
            {
                throw new  COMException( e.GetType().FullName + Message);
            }
            catch(Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetParams( string ProviderName, ref object OwnerData )
        {
            try
            {
                return com.AS_GetParams(ProviderName,ref OwnerData);

            }
            catch(System.ServiceModel.FaultException e)
            {
                throw new  COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();

                return com.AS_GetParams(ProviderName, ref OwnerData);

            }
            catch (TimeoutException e)
            {
                throw new  COMException( e.GetType().FullName + Message);
            }
            catch(Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_RowRequest( string ProviderName, object Row, int RequestType, ref object OwnerData )
        {
            try
            {
                // Row is passed through untouched, with no DBNull or array conversion.
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch(System.ServiceModel.FaultException e)
            {
                throw new  COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();

                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new  COMException( e.GetType().FullName + Message);
            }
            catch(Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public void AS_Execute( string ProviderName, string CommandText,ref object Params, ref object OwnerData )
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch(System.ServiceModel.FaultException e)
            {
                throw new  COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // AS_Execute does not reconnect: a lost connection is reported with the WCF
                // message only.
                throw new  COMException(e.Message);
            }
            catch (TimeoutException e)
            {
                throw new  COMException( e.GetType().FullName + Message);
            }
            catch(Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
//*****************************************************METODOS KACTUS********************************

        public   int    ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the cast and the call, so even a login that fails is the one
                // InicializaServer will replay.
                g_data_in   = p_data_in;
                // A non-array input throws InvalidCastException here, which the last catch turns
                // into a COMException carrying only its message.
                object[] vDataIN      = (object[])(p_data_in);
                object[] vDataOUT;

                int resultado =   com.ProgramLogin(vDataIN, out vDataOUT, out p_txtError);
                p_data_out = vDataOUT;

                return resultado;
            }
            catch(System.ServiceModel.FaultException e)
            {
                throw new  COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // Connection failures and timeouts come back as result 1, with the message in
                // p_txtError and a boxed 0 in p_data_out, instead of throwing; InicializaServer
                // depends on this to detect a failed relogin.
                p_data_out   = 0;
                p_txtError   = e.Message;
                return       1;
            }
            catch (TimeoutException e)
            {
                p_data_out   = 0;
                p_txtError   = e.Message;
                return 1;
            }
            catch(Exception e)
            {
                throw new COMException(e.Message);
            }
        }

        public   int Generic(object pDataIN, out object pDataOUT)
        {
            object[] vDatos;

            // DBNull input is sent as [""]; any other input must be an object[], and because the
            // cast precedes the try, a wrong type surfaces as InvalidCastException.
            if (pDataIN is System.DBNull)
            {
                vDatos = new object[1];
                vDatos[0] = "";
            }
            else
            {
                vDatos = (object[])(pDataIN);
            }

            try
            {
                object[] vDataOUT;
                int resultado       = com.Generic(vDatos, out vDataOUT);
                pDataOUT            = vDataOUT; 

                return resultado;
            }
            catch(System.ServiceModel.FaultException e)
            {
                throw new  COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // Generic and the methods after it, except EjecutarSQL, do not reconnect; lost
                // connections and timeouts both report the inactivity message.
                throw new  COMException(e.GetType().FullName  + Message);
            }
            catch (TimeoutException e)
            {
                throw new  COMException( e.GetType().FullName + Message);
            }
            catch(Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public System.DateTime BuscarFechaServidor( )
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch(System.ServiceModel.FaultException e)
            {
                throw new  COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new  COMException(e.GetType().FullName  + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new  COMException( e.GetType().FullName  + "  " + Message);
            }
            catch(Exception e)
            {
                throw new COMException(e.GetType().FullName  +"  "+ e.Message);
            }
        }

        public void ActualizarSalidas( string pStCodProg )
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch(System.ServiceModel.FaultException e)
            {
                throw new  COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new  COMException(e.GetType().FullName  + "  " +  Message);
            }
            catch (TimeoutException e)
            {
                throw new  COMException(e.GetType().FullName  + "  " +  Message);
            }
            catch(Exception e)
            {
                throw new COMException(e.GetType().FullName  +"  "+ e.Message);
            }
        }
       
        public void BuscarPathProgramaArreglo( object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT )
        {
            try
            {
                object[] vDataIN    = (object[])(pArrPrograma);
                object[] vDataOUT;

                                              com.BuscarPathProgramaArreglo(vDataIN, pStParams, pStTipUsua, pStCodUsua, out vDataOUT);
                // The service call has no result of its own; only the array from its out parameter
                // is handed back.
                pDataOUT            = vDataOUT;
            }
            catch(System.ServiceModel.FaultException e)
            {
                throw new  COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new  COMException(e.GetType().FullName  + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new  COMException(e.GetType().FullName  + "  " + Message);
            }
            catch(Exception e)
            {
                throw new COMException(e.GetType().FullName  +"  "+ e.Message);
            }
        }

        public   int GenerarRMT(object pDataIN)
        {
            try
            {
                // pDataIN must be an object[]; this cast is inside the try, so a wrong type
                // becomes a COMException through the last catch.
                return com.GenerarRMT((object[])(pDataIN));
            }
            catch(System.ServiceModel.FaultException e)
            {
                throw new  COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                 throw new  COMException(e.GetType().FullName  + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new  COMException(e.GetType().FullName  + "  " + Message);
            }
            catch(Exception e)
            {
                throw new COMException(e.GetType().FullName  +"  "+ e.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                com.AsignaEmpresa((object[])(pDataIN));
            }
            catch(System.ServiceModel.FaultException e)
            {
                throw new  COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new  COMException(e.GetType().FullName  + "  " +  Message);
            }
            catch (TimeoutException e)
            {
                throw new  COMException(e.GetType().FullName  + "  " +  Message);
            }
            catch(Exception e)
            {
                throw new COMException(e.GetType().FullName  + "  "+ e.Message);
            }
        }

        public   int EjecutarSQL(object pDataIN, out object pDataOUT ,out string pStError)
        {
            object[] vDatos;
            int resultado;
            object[] vDataOUT;

            try
            {
                 vDatos      = (object[])(pDataIN);
                 resultado   = com.EjecutarSQL(vDatos,out vDataOUT , out pStError);

                 pDataOUT    = vDataOUT;

                 return      resultado;

            }
            catch(System.ServiceModel.FaultException e)
            {
                throw new  COMException(e.Message);
            }

            catch (System.ServiceModel.CommunicationException)
            {
                // EjecutarSQL is the only IKNmJalneno method that reconnects and retries once
                // after a lost connection; a timeout is still reported without a retry.
                InicializaServer();

                // vDatos is cast again because C# does not treat the assignment inside the try as
                // definitely done in the catch, and the retry needs it.
                vDatos = (object[])(pDataIN);
                resultado = com.EjecutarSQL(vDatos, out vDataOUT, out pStError);

                pDataOUT = vDataOUT;

                return resultado;

            }
            catch (TimeoutException e)
            {
                throw new  COMException(e.GetType().FullName  + "  " + Message);
            }

            catch(Exception e)
            {
                throw new COMException( e.GetType().FullName  + "  " +  e.Message);
            }
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        public void Dispose()
        {
            if (com != null)
            {
                // A faulted channel is aborted because Close on a faulted WCF channel throws;
                // otherwise Close ends the session normally. The casts require the channel object
                // to implement IClientChannel.
                if (((IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else
                    ((IClientChannel)com).Close();
            }
        }
    }

}
