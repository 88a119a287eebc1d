// Example: does the Delphi caller's part (the COM client of KRlVisdmBD.KRlVisdm) against an
// application server. Arguments: host port user password.
using KRlVisdmBD;
using System;

namespace Example
{
    class Program
    {
        static void Main(string[] args)
        {
            KRlVisdm kactus = new KRlVisdm();
            // Host and port are the first two arguments, passed as strings. This call must come
            // before ProgramLogin, which talks to that server.
            kactus.Set_Appserver(args[0], args[1]);
            object datos;
            string error;
            // The login array holds the user, then the password. 0 means the session opened; any
            // other value comes with a message in error.
            int result = kactus.ProgramLogin(new object[] { args[2], args[3] }, out datos, out error);
            Console.WriteLine("ProgramLogin: " + result + " " + error);
            if (result == 0)
            {
                Console.WriteLine("BuscarFechaServidor: " + kactus.BuscarFechaServidor());
                int recsOut;
                object parametros = DBNull.Value;
                object ownerData = "";
                // DBNull parameters reach the server as an array holding one empty string, and
                // parametros comes back as an empty string.
                Console.WriteLine("AS_GetRecords: " + kactus.AS_GetRecords("Empleados", -1, out recsOut, 0, "SELECT * FROM EMPLEADOS", ref parametros, ref ownerData));
                result = kactus.EjecutarSQL(new object[] { "UPDATE EMPLEADOS SET ACTIVO = 'S'" }, out datos, out error);
                Console.WriteLine("EjecutarSQL: " + result + " " + error);
            }
            kactus.Dispose();
        }
    }
}
