/*
 * Runs the LegacyAppServer client against AppServerService on one loopback host shared by the
 * whole class. The tests check how values cross the wire: scalars and DBNull reach the server as
 * arrays, null strings as empty ones, a null reply comes back as DBNull, and server faults come
 * back as COMException. Most tests take a client already logged in through Servidor.Conectar. Each
 * client has its own per-session server instance, so state such as the provider list is not shared
 * between tests.
 */
using System;
using System.Runtime.InteropServices;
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
        // This test builds the client by hand instead of calling Conectar, so it can check the
        // return codes of both logins itself.
        var servidor = new LegacyAppServer();
        servidor.Set_Appserver("localhost", g_servidor.Puerto);
        object dataOut;
        string txtError;
        Assert.Equal(0, servidor.ProgramLogin(new object[] { "ana", "secreta" }, out dataOut, out txtError));
        Assert.Equal(new object[] { "ana" }, dataOut);
        // The second login runs on the same session; an empty password gives 1 and the server's
        // error text.
        Assert.Equal(1, servidor.ProgramLogin(new object[] { "ana", "" }, out dataOut, out txtError));
        Assert.Equal("Usuario o clave no válidos", txtError);
    }

    [Fact]
    public void AS_GetRecords_EnviaParamsComoArreglo()
    {
        var servidor = g_servidor.Conectar();
        int recsOut;
        object parametros = new object[] { "1", "2" };
        object ownerData = "od";
        Assert.Equal(new object[] { "dsp", "cmd", "1", "2" }, servidor.AS_GetRecords("dsp", -1, out recsOut, 0, "cmd", ref parametros, ref ownerData));
        Assert.Equal(2, recsOut);
        // The caller gets Params back as an empty string, not the array that was sent.
        Assert.Equal("", parametros);
        Assert.Equal("od", ownerData);
        parametros = "x";
        // A null CommandText arrives as "", and the scalar "x" is wrapped into the one-element
        // array {"x"}.
        Assert.Equal(new object[] { "dsp", "", "x" }, servidor.AS_GetRecords("dsp", -1, out recsOut, 0, null, ref parametros, ref ownerData));
        parametros = DBNull.Value;
        // DBNull is sent as {""}, so the reply ends in "".
        Assert.Equal(new object[] { "dsp", "", "" }, servidor.AS_GetRecords("dsp", -1, out recsOut, 0, null, ref parametros, ref ownerData));
    }

    [Fact]
    public void AS_ApplyUpdates_DevuelveDBNullSinRespuesta()
    {
        int errorCount = -1;
        object ownerData = "od";
        // The server returns null here; the client is expected to hand back DBNull.Value, set
        // ErrorCount to 0 and leave OwnerData unchanged.
        Assert.Equal(DBNull.Value, g_servidor.Conectar().AS_ApplyUpdates("dsp", "delta", 0, out errorCount, ref ownerData));
        Assert.Equal(0, errorCount);
        Assert.Equal("od", ownerData);
    }

    [Fact]
    public void AS_GetParams_Y_AS_GetProviderNames()
    {
        var servidor = g_servidor.Conectar();
        object ownerData = "";
        Assert.Equal("dspA", servidor.AS_GetParams("dspA", ref ownerData));
        servidor.AS_GetParams("dspB", ref ownerData);
        // The server lists only the providers this session has used, in first-use order, so a
        // fresh client sees exactly "dspA,dspB".
        Assert.Equal("dspA,dspB", servidor.AS_GetProviderNames());
    }

    [Fact]
    public void AS_DataRequest_AS_RowRequest_AS_Execute()
    {
        var servidor = g_servidor.Conectar();
        Assert.Equal(new object[] { "" }, servidor.AS_DataRequest("dsp", DBNull.Value));
        Assert.Equal(new object[] { "d" }, servidor.AS_DataRequest("dsp", new object[] { "d" }));
        object ownerData = "";
        Assert.Equal("fila", servidor.AS_RowRequest("dsp", "fila", 0, ref ownerData));
        object parametros = "";
        servidor.AS_Execute("dsp", "cmd", ref parametros, ref ownerData);
        Assert.Equal("cmd", parametros);
    }

    [Fact]
    public void Generic_EnviaDBNullComoArregloVacio()
    {
        var servidor = g_servidor.Conectar();
        object dataOut;
        // DBNull goes out as {""}, so the echoed length is 1.
        Assert.Equal(1, servidor.Generic(DBNull.Value, out dataOut));
        Assert.Equal(new object[] { "" }, dataOut);
        Assert.Equal(2, servidor.Generic(new object[] { "a", "b" }, out dataOut));
        Assert.Equal(new object[] { "a", "b" }, dataOut);
    }

    [Fact]
    public void BuscarFechaServidor_DevuelveLaFechaDelServidor()
    {
        // The server runs on the same machine, so its DateTime.Now must fall within a minute of
        // the test's clock.
        Assert.InRange(g_servidor.Conectar().BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
    }

    [Fact]
    public void Programas_ActualizarSalidas_BuscarPath_GenerarRMT_AsignaEmpresa()
    {
        var servidor = g_servidor.Conectar();
        servidor.ActualizarSalidas("KNM001");
        object dataOut;
        servidor.BuscarPathProgramaArreglo(new object[] { "KNM001" }, "p", "A", "ana", out dataOut);
        Assert.Equal(new object[] { "KNM001", "p", "A", "ana" }, dataOut);
        Assert.Equal(2, servidor.GenerarRMT(new object[] { "a", "b" }));
        servidor.AsignaEmpresa(new object[] { "01" });
    }

    [Fact]
    public void EjecutarSQL_DevuelveDatosYError()
    {
        object dataOut;
        string stError;
        Assert.Equal(0, g_servidor.Conectar().EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out stError));
        Assert.Equal(new object[] { "SELECT 1" }, dataOut);
        Assert.Equal("", stError);
    }

    [Fact]
    public void FaultDelServidor_LlegaComoCOMException()
    {
        object dataOut;
        // Logging in with an empty password leaves the session not logged in. The server then
        // throws FaultException("Sesión no iniciada"), which must reach the caller as a
        // COMException with the same message.
        var exc = Assert.Throws<COMException>(() => g_servidor.Conectar("").Generic(new object[] { "a" }, out dataOut));
        Assert.Equal("Sesión no iniciada", exc.Message);
    }

    [Fact]
    public void Dispose_CierraElCanal()
    {
        var servidor = g_servidor.Conectar();
        servidor.Dispose();
        // Once the channel is closed, any call fails as a COMException. A client that never
        // connected must also dispose without throwing.
        Assert.Throws<COMException>(() => servidor.BuscarFechaServidor());
        new LegacyAppServer().Dispose();
    }
}
