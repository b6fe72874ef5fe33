// Does the part of the Delphi MIDAS client: creates KNmJalneno and calls it through
// IKNmJalneno and Midas.IAppServer. Run: mono Example.exe HOST PORT USER
using System;
using KNmJalnenoBD;

class Example
{
    static void Main(string[] args)
    {
        KNmJalneno servidor = new KNmJalneno();
        IKNmJalneno kactus = servidor;
        Midas.IAppServer midas = servidor;
        object vDataOUT;
        string vError;
        object vOwnerData = null;
        object vParams = DBNull.Value;
        int vRecs;

        // args[0] and args[1] point the object at the server, ahead of any other call.
        kactus.Set_Appserver(args[0], args[1]);
        // A nonzero result with vError filled means the login failed, as the tests expect for an
        // empty user.
        int resultado = kactus.ProgramLogin(new object[] { args[2] }, out vDataOUT, out vError);
        Console.WriteLine("ProgramLogin: " + resultado + " " + Texto(vDataOUT) + " " + vError);

        kactus.AsignaEmpresa(new object[] { "01" });
        // The create's result is not printed; "if not exists" keeps a second run from failing
        // here, though each run inserts the two rows again.
        kactus.EjecutarSQL(new object[] { "create table if not exists CLIENTES (CODIGO, NOMBRE)" }, out vDataOUT, out vError);
        resultado = kactus.EjecutarSQL(new object[] { "insert into CLIENTES values (1, 'Ana'), (2, 'Luis')" }, out vDataOUT, out vError);
        Console.WriteLine("EjecutarSQL: " + resultado + " " + vError);

        Console.WriteLine("AS_GetProviderNames: " + Texto(midas.AS_GetProviderNames()));
        // Count -1 asks for every row, and a null CommandText reads the provider CLIENTES itself,
        // so a first run should report 2 records.
        object vFilas = midas.AS_GetRecords("CLIENTES", -1, out vRecs, 0, null, ref vParams, ref vOwnerData);
        Console.WriteLine("AS_GetRecords: " + vRecs + " " + Texto(vFilas));
        Console.WriteLine("BuscarFechaServidor: " + kactus.BuscarFechaServidor());
        servidor.Dispose();
    }

    /// <summary>
    /// Flattens nested object[] values recursively, e.g. rows {{1, "Ana"}, {2, "Luis"}} print as
    /// [[1, Ana], [2, Luis]]; a null value prints as an empty string.
    /// </summary>
    static string Texto(object valor)
    {
        object[] vArreglo = valor as object[];
        if (vArreglo == null)
        {
            return Convert.ToString(valor);
        }
        string[] vTextos = new string[vArreglo.Length];
        for (int i = 0; i < vArreglo.Length; i++)
        {
            vTextos[i] = Texto(vArreglo[i]);
        }
        return "[" + string.Join(", ", vTextos) + "]";
    }
}
