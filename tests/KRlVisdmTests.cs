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
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();
            host = KactusService.Start(int.Parse(port));
        }

        public void Dispose()
        {
            host.Abort();
        }

        KRlVisdm Conectar()
        {
            KRlVisdm kactus = new KRlVisdm();
            kactus.Set_Appserver("127.0.0.1", port);
            object datos;
            string error;
            Assert.Equal(0, kactus.ProgramLogin(new object[] { "usuario", "clave" }, out datos, out error));
            return kactus;
        }

        [Fact]
        public void ProgramLogin_EntraConUsuarioYClave_RechazaClaveVacia()
        {
            KRlVisdm kactus = new KRlVisdm();
            kactus.Set_Appserver("127.0.0.1", port);
            object datos;
            string error;
            Assert.NotEqual(0, kactus.ProgramLogin(new object[] { "usuario", "" }, out datos, out error));
            Assert.Contains("clave", error);
            Assert.Equal(0, kactus.ProgramLogin(new object[] { "usuario", "clave" }, out datos, out error));
            Assert.Equal(new object[] { "usuario" }, (object[])datos);
        }
    }
}
