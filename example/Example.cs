// Does the part of the Delphi host program that creates SellaRix.KNmSsgpp: connect, log in,
// ask for the server's date and one provider's records, then release it.
// Example.exe SERVER PORT USER PASSWORD
using System;
using AppServerClient;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var servidor = new LegacyAppServer();
            // The port goes as a string; the same call in the tests passes Servidor.Puerto.
            servidor.Set_Appserver(args[0], args[1]);
            object dataOut;
            string txtError;
            int exito = servidor.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out txtError);
            Console.WriteLine("ProgramLogin: " + exito + " " + txtError);
            // Only 0 means logged in, and the later calls need that session.
            if (exito == 0)
            {
                Console.WriteLine("BuscarFechaServidor: " + servidor.BuscarFechaServidor());
                int recsOut;
                object parametros = new object[] { "001" };
                object ownerData = "";
                // Params and OwnerData go by ref and may come back replaced, so parametros is not
                // reused.
                var registros = (object[])servidor.AS_GetRecords("dspEmpleados", -1, out recsOut, 0, "SELECT * FROM EMPLEADOS", ref parametros, ref ownerData);
                Console.WriteLine("AS_GetRecords: " + string.Join(", ", registros) + " (" + recsOut + ")");
            }
            servidor.Dispose();
        }
    }
}
