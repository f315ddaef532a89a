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
}
