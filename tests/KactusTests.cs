/*
 * xUnit tests that drive KNmJalneno through IKNmJalneno and Midas.IAppServer against the Servidor
 * fixture, one server host shared by all tests of the class. Most tests log in through
 * Servidor.Ingresar. They check returned values, whether one call's effect is visible to a later
 * call or another session, and how server errors, timeouts and a closed channel reach the client
 * as COMException. Tables live in the server's shared database, so each test uses its own table
 * names.
 */
using System;
using System.Runtime.InteropServices;
using KNmJalnenoBD;
using Xunit;

public class KactusTests : IClassFixture<Servidor>
{
    Servidor servidor;

    public KactusTests(Servidor servidor)
    {
        this.servidor = servidor;
    }

    [Fact]
    public void ProgramLogin_AbreLaSesionDelUsuario()
    {
        IKNmJalneno kactus = servidor.Conectar();
        object vDataOUT;
        string vError;

        Assert.Equal(0, kactus.ProgramLogin(new object[] { "ana" }, out vDataOUT, out vError));
        object[] vSesion = (object[])vDataOUT;
        Assert.Equal("ana", vSesion[0]);
        Assert.NotEmpty((string)vSesion[1]);

        // An empty user name is expected to give 1 and an error text instead of a session.
        Assert.Equal(1, kactus.ProgramLogin(new object[] { "" }, out vDataOUT, out vError));
        Assert.NotEmpty(vError);

        // The restart drops the session opened above, and the test expects the same object's next
        // ProgramLogin to fail with 1 and a message.
        servidor.Reiniciar();
        Assert.Equal(1, kactus.ProgramLogin(new object[] { "ana" }, out vDataOUT, out vError));
        Assert.NotEmpty(vError);
    }

    [Fact]
    public void BuscarFechaServidor_DaLaHoraDelServidor()
    {
        IKNmJalneno kactus = servidor.Ingresar("ana");
        DateTime antes = DateTime.Now;

        // The server runs in this process on the same clock, so its time must fall between the two
        // local readings.
        Assert.InRange(kactus.BuscarFechaServidor(), antes, DateTime.Now);
    }

    [Fact]
    public void Generic_DevuelveUsuarioEmpresaYDatos()
    {
        IKNmJalneno kactus = servidor.Ingresar("luis");
        object vDataOUT;

        kactus.AsignaEmpresa(new object[] { "07" });
        Assert.Equal(2, kactus.Generic(new object[] { "NM01", 5 }, out vDataOUT));
        Assert.Equal(new object[] { "luis", "07", "NM01", 5 }, (object[])vDataOUT);

        // DBNull.Value in place of an array is expected to arrive as one empty string, so the
        // count is 1 and the output ends with "".
        Assert.Equal(1, kactus.Generic(DBNull.Value, out vDataOUT));
        Assert.Equal(new object[] { "luis", "07", "" }, (object[])vDataOUT);
    }

    [Fact]
    public void EjecutarSQL_CreaInsertaYConsulta()
    {
        IKNmJalneno kactus = servidor.Ingresar("ana");
        object vDataOUT;
        string vError;

        Assert.Equal(0, kactus.EjecutarSQL(new object[] { "create table T_SQL (A, B)" }, out vDataOUT, out vError));
        Assert.Equal(0, kactus.EjecutarSQL(new object[] { "insert into T_SQL values (1, 'uno'), (2, 'dos')" }, out vDataOUT, out vError));
        Assert.Equal(0, kactus.EjecutarSQL(new object[] { "select * from T_SQL order by A" }, out vDataOUT, out vError));
        // SQLite hands integer values back as long, hence 1L and 2L.
        Assert.Equal(new object[] { new object[] { 1L, "uno" }, new object[] { 2L, "dos" } }, (object[])vDataOUT);

        Assert.Equal(1, kactus.EjecutarSQL(new object[] { "select * from T_NO_EXISTE" }, out vDataOUT, out vError));
        Assert.Contains("T_NO_EXISTE", vError);

        // With a 100 ms operation timeout, the recursive count to 3,000,000 below outlasts the
        // wait and the call throws.
        Servidor.Esperar(kactus, 100);
        Assert.Throws<COMException>(() => kactus.EjecutarSQL(new object[] { "insert into T_SQL select 3, count(*) from (with recursive C(X) as (select 1 union all select X + 1 from C where X < 3000000) select X from C)" }, out vDataOUT, out vError));
        // The test expects a fresh session to find exactly one row with A = 3, which means the
        // insert still finished on the server after the client stopped waiting.
        Assert.Equal(0, servidor.Ingresar("ana").EjecutarSQL(new object[] { "select count(*) from T_SQL where A = 3" }, out vDataOUT, out vError));
        Assert.Equal(new object[] { new object[] { 1L } }, (object[])vDataOUT);
    }

    [Fact]
    public void BuscarPathProgramaArreglo_DaElPathConLosParametros()
    {
        IKNmJalneno kactus = servidor.Ingresar("ana");
        object vDataOUT;
        string vError;

        kactus.EjecutarSQL(new object[] { "create table PROGRAMAS (COD_PROG, PATH); insert into PROGRAMAS values ('NM01', '/kactus/nm01.exe')" }, out vDataOUT, out vError);
        // "XX99" has no PROGRAMAS row and so gives "", while a path that is found gets the
        // parameters appended after one space.
        kactus.BuscarPathProgramaArreglo(new object[] { "NM01", "XX99" }, "-e 07", "A", "ana", out vDataOUT);

        Assert.Equal(new object[] { "/kactus/nm01.exe -e 07", "" }, (object[])vDataOUT);
    }

    [Fact]
    public void ActualizarSalidasYGenerarRMT_GuardanSusFilas()
    {
        IKNmJalneno kactus = servidor.Ingresar("ana");
        object vDataOUT;
        string vError;

        kactus.ActualizarSalidas("NM02");
        Assert.Equal(0, kactus.GenerarRMT(new object[] { "NM02", "07", 3 }));

        kactus.EjecutarSQL(new object[] { "select COD_PROG from SALIDAS where COD_PROG = 'NM02'" }, out vDataOUT, out vError);
        Assert.Single((object[])vDataOUT);
        kactus.EjecutarSQL(new object[] { "select DATOS from RMT" }, out vDataOUT, out vError);
        // GenerarRMT stores its inputs joined by "|", so {"NM02", "07", 3} becomes the single
        // value NM02|07|3.
        Assert.Contains(new object[] { "NM02|07|3" }, (object[])vDataOUT);
    }

    [Fact]
    public void FallaDelServidor_LlegaComoCOMException()
    {
        Midas.IAppServer midas = servidor.Ingresar("ana");
        object vParams = null;
        object vOwnerData = null;

        // The SQLite error text is expected to travel inside the COMException's message.
        COMException e = Assert.Throws<COMException>(() => midas.AS_Execute("T_NO_EXISTE", "delete from T_NO_EXISTE", ref vParams, ref vOwnerData));
        Assert.Contains("no such table: T_NO_EXISTE", e.Message);
    }

    [Fact]
    public void Dispose_CierraElCanal()
    {
        KNmJalneno kactus = servidor.Ingresar("ana");

        kactus.Dispose();
        // After Dispose, any call is expected to fail, with ObjectDisposedException named in the
        // message.
        COMException e = Assert.Throws<COMException>(() => kactus.BuscarFechaServidor());
        Assert.Contains("ObjectDisposedException", e.Message);
    }
}
