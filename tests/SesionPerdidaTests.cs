/*
 * Runs on its own Servidor rather than the shared fixture, so its restart and shutdown touch no
 * other test. After a restart the KNmJalneno is expected to keep working as user eva, and once the
 * host stays closed, calls fail as COMException.
 */
using System;
using System.Runtime.InteropServices;
using KNmJalnenoBD;
using Xunit;

public class SesionPerdidaTests
{
    [Fact]
    public void SesionPerdida_IngresaDeNuevoYRepite()
    {
        using (Servidor servidor = new Servidor())
        {
            KNmJalneno kactus = servidor.Ingresar("eva");
            object vDataOUT;
            string vError;
            object vParams = DBNull.Value;
            object vOwnerData = null;
            int vRecs;

            Assert.Equal(0, kactus.EjecutarSQL(new object[] { "create table T_PERDIDA (A); insert into T_PERDIDA values (1)" }, out vDataOUT, out vError));
            servidor.Reiniciar();
            kactus.AS_GetRecords("T_PERDIDA", -1, out vRecs, 0, null, ref vParams, ref vOwnerData);
            Assert.Equal(1, vRecs);
            kactus.Generic(new object[0], out vDataOUT);
            Assert.Equal("eva", ((object[])vDataOUT)[0]);

            // The host is closed without being reopened, so the next call has no server to reach.
            servidor.Host.Close();
            COMException e = Assert.Throws<COMException>(() => kactus.Generic(new object[0], out vDataOUT));
            Assert.Contains("El tiempo de inactividad ha sido superado", e.Message);
        }
    }
}
