/*
 * xUnit tests of the provider half of Midas.IAppServer as KNmJalneno exposes it. Each test creates
 * its own tables through EjecutarSQL. It then reads them back with AS_GetRecords, AS_GetParams,
 * AS_RowRequest and AS_DataRequest, or writes with AS_ApplyUpdates and AS_Execute and checks the
 * rows that result, including a write that outlasts the client's timeout.
 */
using System;
using System.Runtime.InteropServices;
using KNmJalnenoBD;
using Xunit;

public class ProveedorTests : IClassFixture<Servidor>
{
    Servidor servidor;

    public ProveedorTests(Servidor servidor)
    {
        this.servidor = servidor;
    }

    /// <summary>
    /// Logs in a new session, asserts the setup SQL returned 0 and hands back the same object
    /// through its IAppServer side.
    /// </summary>
    Midas.IAppServer Preparar(string sql)
    {
        KNmJalneno kactus = servidor.Ingresar("ana");
        object vDataOUT;
        string vError;
        Assert.Equal(0, ((IKNmJalneno)kactus).EjecutarSQL(new object[] { sql }, out vDataOUT, out vError));
        return kactus;
    }

    [Fact]
    public void Lectura_DevuelveLasFilasDelProveedor()
    {
        Midas.IAppServer midas = Preparar("create table PROV_L (ID, NOMBRE); insert into PROV_L values (1, 'a'), (2, 'b'), (3, 'c')");
        object vParams = DBNull.Value;
        object vOwnerData = null;
        int vRecs;

        Assert.Contains("PROV_L", (object[])midas.AS_GetProviderNames());

        // Count 2 limits both vRecs and the rows to the first two of the three.
        object vFilas = midas.AS_GetRecords("PROV_L", 2, out vRecs, 0, "select * from PROV_L order by ID", ref vParams, ref vOwnerData);
        Assert.Equal(2, vRecs);
        Assert.Equal(new object[] { new object[] { 1L, "a" }, new object[] { 2L, "b" } }, (object[])vFilas);

        vParams = DBNull.Value;
        // A null CommandText reads the whole PROV_L table, and the DBNull.Value passed by ref is
        // expected back as "".
        vFilas = midas.AS_GetRecords("PROV_L", -1, out vRecs, 0, null, ref vParams, ref vOwnerData);
        Assert.Equal(3, vRecs);
        Assert.Equal(3, ((object[])vFilas).Length);
        Assert.Equal("", vParams);

        Assert.Equal(new object[] { "ID", "NOMBRE" }, (object[])midas.AS_GetParams("PROV_L", ref vOwnerData));
        // The row is looked up by the table's first column, ID, using the first value of Row, so
        // {2} gives (2, "b").
        Assert.Equal(new object[] { new object[] { 2L, "b" } }, (object[])midas.AS_RowRequest("PROV_L", new object[] { 2 }, 0, ref vOwnerData));
        Assert.Equal(new object[] { "" }, (object[])midas.AS_DataRequest("PROV_L", DBNull.Value));
    }

    [Fact]
    public void Escritura_InsertaYDevuelveLasFilasFallidas()
    {
        Midas.IAppServer midas = Preparar("create table PROV_E (ID integer primary key, NOMBRE)");
        object vParams = null;
        object vOwnerData = null;
        int vErrores;
        int vRecs;

        // With no failed rows the result is DBNull.Value and the error count 0.
        Assert.Equal(DBNull.Value, midas.AS_ApplyUpdates("PROV_E", new object[] { new object[] { 1, "a" }, new object[] { 2, "b" } }, 0, out vErrores, ref vOwnerData));
        Assert.Equal(0, vErrores);

        // ID 2 already exists, so (2, "c") breaks the primary key and comes back as failed, while
        // (3, "d") is inserted.
        object vFallidas = midas.AS_ApplyUpdates("PROV_E", new object[] { new object[] { 2, "c" }, new object[] { 3, "d" } }, 0, out vErrores, ref vOwnerData);
        Assert.Equal(1, vErrores);
        Assert.Equal(new object[] { new object[] { 2, "c" } }, (object[])vFallidas);

        midas.AS_Execute("PROV_E", "update PROV_E set NOMBRE = 'z' where ID = 3", ref vParams, ref vOwnerData);
        object vFilas = midas.AS_GetRecords("PROV_E", -1, out vRecs, 0, "select NOMBRE from PROV_E order by ID", ref vParams, ref vOwnerData);
        Assert.Equal(new object[] { new object[] { "a" }, new object[] { "b" }, new object[] { "z" } }, (object[])vFilas);

        // PROV_N gets 300 rows, and the trigger makes each PROV_E insert scan 300 × 300 × 300 =
        // 27,000,000 combinations, far past the 100 ms timeout set below.
        midas = Preparar("create table PROV_N as with recursive C(X) as (select 1 union all select X + 1 from C where X < 300) select X from C;"
                         + "create trigger PROV_LENTO after insert on PROV_E begin select count(*) from PROV_N a, PROV_N b, PROV_N c where a.X < b.X + c.X; end");
        Servidor.Esperar(midas, 100);
        Assert.Throws<COMException>(() => midas.AS_ApplyUpdates("PROV_E", new object[] { new object[] { 4, "e" } }, 0, out vErrores, ref vOwnerData));
        // A fresh session finds ID 4, so the timed-out insert still completed on the server.
        vFilas = Preparar("select 1").AS_GetRecords("PROV_E", -1, out vRecs, 0, "select count(*) from PROV_E where ID = 4", ref vParams, ref vOwnerData);
        Assert.Equal(new object[] { new object[] { 1L } }, (object[])vFilas);
    }
}
