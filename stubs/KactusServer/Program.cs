// Stand-in for the Kactus application server (a whole ERP back end that can't be had here): it hosts
// the session contract IKRlVisdmWCF over net.tcp on 127.0.0.1 and holds no business logic; every
// answer is computed from what the call sent.
using KRlVisdmBD.ServiceReference;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.ServiceModel;
using System.Threading;

namespace KactusServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KactusService : IKRlVisdmWCF
    {
        private string usuario;
        private string empresa = "";
        private List<string> proveedores = new List<string>();

        public static ServiceHost Start(int port)
        {
            ServiceHost host = new ServiceHost(typeof(KactusService));
            host.AddServiceEndpoint(typeof(IKRlVisdmWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://127.0.0.1:" + port + "/" + typeof(IKRlVisdmWCF).Name);
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            ServiceHost host = Start(int.Parse(args[0]));
            Console.WriteLine("Servidor Kactus de prueba en " + host.Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }

        #region Sesion
        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string user = pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : "";
            string clave = pDataIN.Length > 1 ? Convert.ToString(pDataIN[1]) : "";
            pDataOUT = new object[0];
            pStError = "";
            if (user == "")
                pStError = "Falta el usuario";
            else if (clave == "")
                pStError = "Falta la clave del usuario " + user;
            if (pStError != "")
                return 1;
            usuario = user;
            pDataOUT = new object[] { user };
            return 0;
        }

        void Iniciada(string proveedor)
        {
            if (usuario == null)
                throw new FaultException("La sesion no ha sido iniciada");
            if (proveedor != null && !proveedores.Contains(proveedor))
                proveedores.Add(proveedor);
        }

        object[] Respuesta(object[] datos)
        {
            List<object> result = new List<object> { usuario, empresa };
            result.AddRange(datos);
            return result.ToArray();
        }

        static string Describe(string operacion, params object[] args)
        {
            return operacion + "(" + Lista(args) + ")";
        }

        static string Lista(object[] args)
        {
            List<string> partes = new List<string>();
            foreach (object arg in args)
            {
                if (arg == null)
                    partes.Add("null");
                else if (arg is string)
                    partes.Add("\"" + arg + "\"");
                else if (arg is object[])
                    partes.Add("[" + Lista((object[])arg) + "]");
                else
                    partes.Add(Convert.ToString(arg, CultureInfo.InvariantCulture));
            }
            return string.Join(", ", partes);
        }
        #endregion

        #region Midas
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Iniciada(ProviderName);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Iniciada(ProviderName);
            RecsOut = Count;
            return Describe("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Iniciada(ProviderName);
            return Describe("AS_DataRequest", ProviderName, Data);
        }

        public object AS_GetProviderNames()
        {
            Iniciada(null);
            return string.Join(",", proveedores);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Iniciada(ProviderName);
            return Describe("AS_GetParams", ProviderName, OwnerData);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Iniciada(ProviderName);
            return Describe("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Iniciada(ProviderName);
        }
        #endregion

        #region Kactus
        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Iniciada(null);
            pDataOUT = Respuesta(pDataIN);
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Iniciada(null);
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Iniciada(null);
            Console.WriteLine("ActualizarSalidas " + pStCodProg + " " + usuario);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Iniciada(null);
            pDataOUT = Respuesta(pArrPrograma);
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Iniciada(null);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Iniciada(null);
            empresa = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Iniciada(null);
            pDataOUT = Respuesta(pDataIN);
            pStError = "";
            if (Convert.ToString(pDataIN[0]) == "")
                pStError = "Falta el texto SQL";
            return pStError == "" ? 0 : 1;
        }
        #endregion
    }
}
