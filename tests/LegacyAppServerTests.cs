using System;
using AppServerClient;
using Xunit;

public class LegacyAppServerTests : IClassFixture<Servidor>
{
    private readonly Servidor g_servidor;

    public LegacyAppServerTests(Servidor pServidor)
    {
        g_servidor = pServidor;
    }

    [Fact]
    public void ProgramLogin_AceptaUsuarioYClave_RechazaClaveVacia()
    {
        var servidor = new LegacyAppServer();
        servidor.Set_Appserver("localhost", g_servidor.Puerto);
        object dataOut;
        string txtError;
        Assert.Equal(0, servidor.ProgramLogin(new object[] { "ana", "secreta" }, out dataOut, out txtError));
        Assert.Equal(new object[] { "ana" }, dataOut);
        Assert.Equal(1, servidor.ProgramLogin(new object[] { "ana", "" }, out dataOut, out txtError));
        Assert.Equal("Usuario o clave no válidos", txtError);
    }
}
