/*
 * Picks a free loopback port, hosts AppServerService on it, and hands out clients that are already
 * logged in. Reiniciar restarts the host on the same port so that open sessions are lost.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using AppServerClient;
using AppServerStub;

// Hosts the stand-in server on a free loopback port, and logs LegacyAppServers in as the example does.
public class Servidor : IDisposable
{
    public readonly string Puerto;
    private ServiceHost g_host;

    public Servidor()
    {
        // Port 0 makes the OS choose a free port. The listener is stopped right away so the host
        // can bind that port.
        var libre = new TcpListener(IPAddress.Loopback, 0);
        libre.Start();
        Puerto = ((IPEndPoint)libre.LocalEndpoint).Port.ToString();
        libre.Stop();
        g_host = AppServerService.Iniciar(Puerto);
    }

    public LegacyAppServer Conectar(string pStClave = "secreta")
    {
        var servidor = new LegacyAppServer();
        servidor.Set_Appserver("localhost", Puerto);
        object dataOut;
        string txtError;
        // The login result is ignored. With an empty password the client stays logged out, and
        // later calls fault.
        servidor.ProgramLogin(new object[] { "ana", pStClave }, out dataOut, out txtError);
        return servidor;
    }

    public void Reiniciar()
    {
        // Closing the host drops every session. The new host starts with no logins, so old clients
        // must log in again.
        g_host.Close();
        g_host = AppServerService.Iniciar(Puerto);
    }

    public void Dispose()
    {
        g_host.Close();
    }
}
