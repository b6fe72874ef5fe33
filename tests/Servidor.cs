using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using KNmJalnenoBD;
using KactusServer;
using Xunit;

// La configuracion de WCF en Mono no admite hilos a la vez: las pruebas corren de una en una.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Hospeda el servidor Kactus de prueba en un puerto local libre.
public class Servidor : IDisposable
{
    public string Puerto;
    public ServiceHost Host;

    public Servidor()
    {
        // Port 0 lets the system choose a free port. The listener is stopped first so that the
        // host can bind it. Another process could still take the port in between.
        TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
        libre.Start();
        Puerto = ((IPEndPoint)libre.LocalEndpoint).Port.ToString();
        libre.Stop();
        Host = ServidorKactus.Hospedar(int.Parse(Puerto));
    }

    // Cierra el servidor y lo abre de nuevo en el mismo puerto: las sesiones abiertas se pierden.
    public void Reiniciar()
    {
        // The host must close before the same port is opened again.
        Host.Close();
        Host = ServidorKactus.Hospedar(int.Parse(Puerto));
    }

    // Crea KNmJalneno como lo hace el cliente COM y lo apunta al servidor.
    public KNmJalneno Conectar()
    {
        KNmJalneno servidor = new KNmJalneno();
        ((IKNmJalneno)servidor).Set_Appserver("localhost", Puerto);
        return servidor;
    }

    public KNmJalneno Ingresar(string usuario)
    {
        // Asserting the login here makes a failed login fail the test at setup.
        KNmJalneno servidor = Conectar();
        object vDataOUT;
        string vError;
        Assert.Equal(0, ((IKNmJalneno)servidor).ProgramLogin(new object[] { usuario }, out vDataOUT, out vError));
        return servidor;
    }

    // Acorta lo que el canal de kactus espera cada respuesta: la siguiente llamada lenta agota el tiempo.
    public static void Esperar(object kactus, int milisegundos)
    {
        // Reads the private field "com" by reflection. If that field is renamed, GetField returns
        // null and this line throws NullReferenceException.
        object canal = typeof(KNmJalneno).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(kactus);
        ((IContextChannel)canal).OperationTimeout = TimeSpan.FromMilliseconds(milisegundos);
    }

    public void Dispose()
    {
        Host.Close();
    }
}
