using System;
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
        Assert.StartsWith("urn:uuid:", (string)vSesion[1]);

        Assert.Equal(1, kactus.ProgramLogin(new object[] { "" }, out vDataOUT, out vError));
        Assert.NotEmpty(vError);
    }
}
