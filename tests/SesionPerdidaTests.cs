/*
 * Checks what LegacyAppServer does when the server restarts under an open session: reads are sent
 * again, while other calls fail or report the error.
 */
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
            // After the restart the new session is not logged in, so the server's Registrar would
            // fault. The expected rows therefore mean the client reconnected, logged in again and
            // retried the call.
            servidor.Reiniciar();
            int recsOut;
            object parametros = new object[] { "1" };
            object ownerData = "";
            Assert.Equal(new object[] { "dsp", "cmd", "1" }, cliente.AS_GetRecords("dsp", -1, out recsOut, 0, "cmd", ref parametros, ref ownerData));
        }
    }

    // Under Mono the lost connection comes back as a TimeoutException: the server may already have
    // run the call, so updates and SQL are not sent again.
    [Fact]
    public void Generic_AS_ApplyUpdates_EjecutarSQL_Y_ProgramLogin_NoReintentan()
    {
        using (var servidor = new Servidor())
        {
            // Each of the four clients loses its connection separately and is then used only once,
            // so every call meets its own dropped channel.
            var cliente = servidor.Conectar();
            var otro = servidor.Conectar();
            var actualiza = servidor.Conectar();
            var sql = servidor.Conectar();
            servidor.Reiniciar();
            object dataOut;
            string txtError;
            int errorCount;
            object ownerData = "";
            var exc = Assert.Throws<COMException>(() => cliente.Generic(new object[] { "a" }, out dataOut));
            Assert.Contains("El tiempo de inactividad ha sido superado", exc.Message);
            Assert.Equal(0, otro.ProgramLogin(new object[] { "ana", "secreta" }, out dataOut, out txtError));
            // Login on a lost connection still returns 0, but txtError carries the failure text.
            Assert.NotEmpty(txtError);
            exc = Assert.Throws<COMException>(() => actualiza.AS_ApplyUpdates("dsp", "delta", 0, out errorCount, ref ownerData));
            // The two assertions expect different message formats: for AS_ApplyUpdates the
            // exception type name runs straight into the text, while for EjecutarSQL two spaces
            // separate them.
            Assert.StartsWith("System.TimeoutExceptionEl tiempo de inactividad", exc.Message);
            exc = Assert.Throws<COMException>(() => sql.EjecutarSQL(new object[] { "UPDATE T" }, out dataOut, out txtError));
            Assert.StartsWith("System.TimeoutException  El tiempo de inactividad", exc.Message);
        }
    }
}
