/*
 * Runs KRlVisdm against a KactusService host on a loopback port that each test builds and tears
 * down. The service hands back what it received, so the assertions show what KRlVisdm sent and how
 * it converted the results. They check that null and DBNull arguments become empty strings, that
 * ref arguments come back, and that server faults arrive as COMException. Conectar gives each test
 * its own session, logged in as usuario/clave. Tests that stop the host check the error paths.
 */
using KactusServer;
using KRlVisdmBD;
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Xunit;

namespace Tests
{
    public class KRlVisdmTests : IDisposable
    {
        private ServiceHost host;
        private string port;

        public KRlVisdmTests()
        {
            // Port 0 lets the system pick a free port; the listener is stopped so KactusService
            // can bind that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();
            // xUnit creates a new instance for each test, so the session, company and provider
            // list never carry over between tests.
            host = KactusService.Start(int.Parse(port));
        }

        public void Dispose()
        {
            // Abort on a host that is already aborted does nothing, so tests that stop the host
            // themselves still end cleanly here.
            host.Abort();
        }

        KRlVisdm Conectar()
        {
            KRlVisdm kactus = new KRlVisdm();
            kactus.Set_Appserver("127.0.0.1", port);
            object datos;
            string error;
            // The login is asserted inside the helper, so a failed login fails the calling test at
            // this point.
            Assert.Equal(0, kactus.ProgramLogin(new object[] { "usuario", "clave" }, out datos, out error));
            return kactus;
        }

        [Fact]
        public void ProgramLogin_EntraConUsuarioYClave_RechazaClaveVaciaYServidorDetenido()
        {
            KRlVisdm kactus = new KRlVisdm();
            kactus.Set_Appserver("127.0.0.1", port);
            object datos;
            string error;
            // An empty password gives a nonzero result and a message naming the missing clave.
            Assert.NotEqual(0, kactus.ProgramLogin(new object[] { "usuario", "" }, out datos, out error));
            Assert.Contains("clave", error);
            Assert.Equal(0, kactus.ProgramLogin(new object[] { "usuario", "clave" }, out datos, out error));
            // On success, datos holds just the user name.
            Assert.Equal(new object[] { "usuario" }, (object[])datos);
            host.Abort();
            // With the host stopped, ProgramLogin returns nonzero with a message and an object[]
            // in datos instead of throwing, unlike the calls at 420 and 429.
            Assert.NotEqual(0, kactus.ProgramLogin(new object[] { "usuario", "clave" }, out datos, out error));
            Assert.IsType<object[]>(datos);
            Assert.NotEqual("", error);
        }

        [Fact]
        public void LecturaMidas_LlevaTextoYParametrosVaciosYDevuelveRecsOutYOwnerData()
        {
            KRlVisdm kactus = Conectar();
            int recsOut;
            object parametros = DBNull.Value;
            object ownerData = "propio";
            // A null CommandText reaches the server as "" and DBNull parameters as [""], an array
            // of one empty string. The stub returns Count as RecsOut, so 5 comes back.
            Assert.Equal("AS_GetRecords(\"Empleados\", 5, 0, \"\", [\"\"], \"propio\")", kactus.AS_GetRecords("Empleados", 5, out recsOut, 0, null, ref parametros, ref ownerData));
            Assert.Equal(5, recsOut);
            // After the call parametros is always "", whatever was sent; 329 checks this again
            // after sending {1}.
            Assert.Equal("", parametros);
            Assert.Equal("propio", ownerData);
            parametros = new object[] { 1 };
            // Parameters that are already an object[] pass through as they are.
            Assert.Equal("AS_GetRecords(\"Empleados\", 5, 0, \"SELECT\", [1], \"propio\")", kactus.AS_GetRecords("Empleados", 5, out recsOut, 0, "SELECT", ref parametros, ref ownerData));
            Assert.Equal("", parametros);
            Assert.Equal("AS_GetParams(\"Cargos\", \"propio\")", kactus.AS_GetParams("Cargos", ref ownerData));
            Assert.Equal("AS_DataRequest(\"Empleados\", [\"\"])", kactus.AS_DataRequest("Empleados", DBNull.Value));
            Assert.Equal("AS_RowRequest(\"Empleados\", \"fila\", 2, \"propio\")", kactus.AS_RowRequest("Empleados", "fila", 2, ref ownerData));
            // Lists the providers named in this session, in first-seen order and without repeats:
            // Empleados from 323, then Cargos from 330.
            Assert.Equal("Empleados,Cargos", kactus.AS_GetProviderNames());
        }

        [Fact]
        public void EscrituraMidas_DevuelveDBNullErrorCountYArgumentosRef()
        {
            KRlVisdm kactus = Conectar();
            int errorCount = -1;
            object ownerData = "propio";
            // The server returns null, which KRlVisdm hands back as DBNull.Value. errorCount
            // starts at -1, so reading 0 proves it was written.
            Assert.Equal(DBNull.Value, kactus.AS_ApplyUpdates("Empleados", new byte[] { 1, 2 }, 0, out errorCount, ref ownerData));
            Assert.Equal(0, errorCount);
            object parametros = "p1";
            ownerData = 7;
            kactus.AS_Execute("Empleados", "DELETE FROM EMPLEADOS", ref parametros, ref ownerData);
            // AS_Execute returns both ref arguments unchanged.
            Assert.Equal("p1", parametros);
            Assert.Equal(7, ownerData);
        }

        [Fact]
        public void Generic_DevuelveLosDatosYLlevaDBNullComoUnDato()
        {
            KRlVisdm kactus = Conectar();
            object datos;
            Assert.Equal(2, kactus.Generic(new object[] { "a", 3 }, out datos));
            // The result is the number of items sent. datos starts with the user and the company,
            // which stays empty until AsignaEmpresa is called.
            Assert.Equal(new object[] { "usuario", "", "a", 3 }, (object[])datos);
            // A single DBNull argument is sent as a one-item array, so the count is 1.
            Assert.Equal(1, kactus.Generic(DBNull.Value, out datos));
        }

        [Fact]
        public void BuscarFechaServidor_DevuelveLaFechaDelServidor()
        {
            DateTime fecha = Conectar().BuscarFechaServidor();
            // A one-minute window on either side allows for call latency; the server runs on the
            // same machine.
            Assert.InRange(fecha, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void AsignaEmpresa_LaRespuestaSiguienteLlevaLaEmpresa()
        {
            KRlVisdm kactus = Conectar();
            kactus.AsignaEmpresa(new object[] { "EMP01" });
            object datos;
            kactus.Generic(new object[0], out datos);
            // The company set by AsignaEmpresa stays for the rest of the session and appears in
            // the next reply.
            Assert.Equal(new object[] { "usuario", "EMP01" }, (object[])datos);
        }

        [Fact]
        public void ActualizarSalidas_TerminaConSesionYFallaSinElla()
        {
            Conectar().ActualizarSalidas("KNM001");
            KRlVisdm kactus = new KRlVisdm();
            kactus.Set_Appserver("127.0.0.1", port);
            // Without a login, the server's fault reaches the caller as a COMException whose
            // message carries the fault text.
            COMException e = Assert.Throws<COMException>(() => kactus.ActualizarSalidas("KNM001"));
            Assert.Contains("La sesion no ha sido iniciada", e.Message);
        }

        [Fact]
        public void BuscarPathProgramaArreglo_DevuelveElArregloDelPrograma()
        {
            object datos;
            Conectar().BuscarPathProgramaArreglo(new object[] { "KNM001", "Nomina" }, "", "U", "usuario", out datos);
            // The program array comes back after the user and the empty company.
            Assert.Equal(new object[] { "usuario", "", "KNM001", "Nomina" }, (object[])datos);
        }

        [Fact]
        public void GenerarRMT_DevuelveElResultado()
        {
            // The server returns the element count, here 3.
            Assert.Equal(3, Conectar().GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void EjecutarSQL_DevuelveResultadoFilasYError()
        {
            KRlVisdm kactus = Conectar();
            object datos;
            string error;
            Assert.Equal(0, kactus.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
            Assert.Equal(new object[] { "usuario", "", "SELECT 1" }, (object[])datos);
            Assert.Equal("", error);
            // An empty SQL text gives result 1 and a message mentioning SQL.
            Assert.NotEqual(0, kactus.EjecutarSQL(new object[] { "" }, out datos, out error));
            Assert.Contains("SQL", error);
        }

        [Fact]
        public void ServidorDetenido_LlegaComoCOMExceptionDeInactividad()
        {
            KRlVisdm kactus = Conectar();
            host.Abort();
            COMException e = Assert.Throws<COMException>(() => kactus.BuscarFechaServidor());
            // A lost server shows up as a COMException with the inactivity message, not the
            // underlying communication error.
            Assert.Contains("El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", e.Message);
        }

        [Fact]
        public void Dispose_CierraLaConexion()
        {
            KRlVisdm kactus = Conectar();
            kactus.Dispose();
            // After Dispose the connection is closed, so any later call throws COMException.
            Assert.Throws<COMException>(() => kactus.BuscarFechaServidor());
        }
    }
}
