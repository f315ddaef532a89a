using System.Runtime.InteropServices;
using Xunit;

public class SesionPerdidaTests
{
    [Fact]
    public void AS_GetRecords_ReconectaYReintenta()
    {
        using (var servidor = new Servidor())
        {
            var cliente = servidor.Conectar();
            servidor.Reiniciar();
            int recsOut;
            object parametros = new object[] { "1" };
            object ownerData = "";
            Assert.Equal(new object[] { "dsp", "cmd", "1" }, cliente.AS_GetRecords("dsp", -1, out recsOut, 0, "cmd", ref parametros, ref ownerData));
        }
    }

    [Fact]
    public void Generic_Y_ProgramLogin_NoReconectan()
    {
        using (var servidor = new Servidor())
        {
            var cliente = servidor.Conectar();
            var otro = servidor.Conectar();
            servidor.Reiniciar();
            object dataOut;
            string txtError;
            var exc = Assert.Throws<COMException>(() => cliente.Generic(new object[] { "a" }, out dataOut));
            Assert.Contains("El tiempo de inactividad ha sido superado", exc.Message);
            Assert.Equal(0, otro.ProgramLogin(new object[] { "ana", "secreta" }, out dataOut, out txtError));
            Assert.NotEmpty(txtError);
        }
    }

    // Under Mono the lost connection comes back as a TimeoutException: the server may already have
    // run the call, so updates and SQL are not sent again.
    [Fact]
    public void AS_ApplyUpdates_Y_EjecutarSQL_NoReenvianTrasTimeout()
    {
        using (var servidor = new Servidor())
        {
            var cliente = servidor.Conectar();
            var otro = servidor.Conectar();
            servidor.Reiniciar();
            int errorCount;
            object ownerData = "";
            object dataOut;
            string stError;
            var exc = Assert.Throws<COMException>(() => cliente.AS_ApplyUpdates("dsp", "delta", 0, out errorCount, ref ownerData));
            Assert.StartsWith("System.TimeoutExceptionEl tiempo de inactividad", exc.Message);
            exc = Assert.Throws<COMException>(() => otro.EjecutarSQL(new object[] { "UPDATE T" }, out dataOut, out stError));
            Assert.StartsWith("System.TimeoutException  El tiempo de inactividad", exc.Message);
        }
    }
}
