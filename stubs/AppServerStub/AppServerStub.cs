// Stand-in for the Kactus application server, which can't be had here: it hosts the contract
// IAppServerService over net.tcp, prints each call it gets and answers it from its own arguments.
// It does none of the real server's work.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using AppServerClient.ServiceReference;
using KactusDiscovery;

namespace AppServerStub
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServerService : IAppServerService
    {
        private bool g_logueado;
        private readonly List<string> g_proveedores = new List<string>();

        public static ServiceHost Iniciar(string pStPuerto)
        {
            var host = new ServiceHost(typeof(AppServerService));
            var endpoint = host.AddServiceEndpoint(typeof(IAppServerService), new NetTcpBinding(SecurityMode.None),
                "net.tcp://127.0.0.1:" + pStPuerto + "/IAppServerService");
            KnownTypesBehavior.Aplicar(endpoint.Contract);
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            using (Iniciar(args[0]))
            {
                Console.WriteLine("AppServerStub escuchando en el puerto " + args[0]);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        private static string Texto(object pValor)
        {
            var arreglo = pValor as object[];
            return arreglo == null ? Convert.ToString(pValor) : "{" + string.Join(", ", arreglo.Select(Texto)) + "}";
        }

        private void Registrar(string pStOperacion, string pStProveedor, params object[] pArgs)
        {
            var argumentos = pStProveedor == null ? pArgs : new object[] { pStProveedor }.Concat(pArgs).ToArray();
            Console.WriteLine(pStOperacion + "(" + string.Join(", ", argumentos.Select(Texto)) + ")");
            if (!g_logueado)
                throw new FaultException("Sesión no iniciada");
            if (pStProveedor != null && !g_proveedores.Contains(pStProveedor))
                g_proveedores.Add(pStProveedor);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Console.WriteLine("ProgramLogin(" + Texto(pDataIN) + ")");
            if (string.IsNullOrEmpty(Convert.ToString(pDataIN[0])) || string.IsNullOrEmpty(Convert.ToString(pDataIN[1])))
            {
                pDataOUT = new object[0];
                pStError = "Usuario o clave no válidos";
                return 1;
            }
            g_logueado = true;
            pDataOUT = new object[] { pDataIN[0] };
            pStError = "";
            return 0;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Registrar("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            RecsOut = Params.Length;
            return new object[] { ProviderName, CommandText }.Concat(Params).ToArray();
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Registrar("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            ErrorCount = 0;
            return null;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Registrar("AS_DataRequest", ProviderName, (object)Data);
            return Data;
        }

        public object AS_GetProviderNames()
        {
            Registrar("AS_GetProviderNames", null);
            return string.Join(",", g_proveedores);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Registrar("AS_GetParams", ProviderName, OwnerData);
            return ProviderName;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Registrar("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Registrar("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            Params = CommandText;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Registrar("Generic", null, (object)pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Registrar("BuscarFechaServidor", null);
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Registrar("ActualizarSalidas", null, pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Registrar("BuscarPathProgramaArreglo", null, pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Concat(new object[] { pStParams, pStTipUsua, pStCodUsua }).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Registrar("GenerarRMT", null, (object)pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Registrar("AsignaEmpresa", null, (object)pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registrar("EjecutarSQL", null, (object)pDataIN);
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }
    }
}
