// Stand-in for the Kactus application server, which can't be had here: it hosts the library's
// own IKNmJalnenoWCF over net.tcp and answers from one in-memory SQLite database that all
// sessions share. Run: mono KactusServer.exe PORT; it serves until its standard input ends.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Description;
using Mono.Data.Sqlite;
using KNmJalnenoBD.ServiceReference;
using KactusDiscovery;

namespace KactusServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServidorKactus : IKNmJalnenoWCF
    {
        static SqliteConnection bd = new SqliteConnection("Data Source=:memory:");

        string usuario;
        string empresa;

        static void Main(string[] args)
        {
            ServiceHost host = Hospedar(int.Parse(args[0]));
            Console.WriteLine("KactusServer escuchando en " + host.Description.Endpoints[0].Address);
            Console.In.ReadToEnd();
            host.Close();
        }

        public static ServiceHost Hospedar(int puerto)
        {
            ServiceHost host = new ServiceHost(typeof(ServidorKactus));
            ServiceEndpoint endpoint = host.AddServiceEndpoint(typeof(IKNmJalnenoWCF), new NetTcpBinding(SecurityMode.None),
                                                                "net.tcp://localhost:" + puerto + "/IKNmJalnenoWCF");
            TiposConocidos.Aplicar(endpoint.Contract);
            host.Open();
            return host;
        }

        // Ejecuta sql con los valores @p0, @p1... y devuelve como mucho maximo filas (todas con -1).
        static object[] Filas(string sql, int maximo, params object[] valores)
        {
            lock (bd)
            {
                if (bd.State != System.Data.ConnectionState.Open)
                {
                    bd.Open();
                }
                using (SqliteCommand comando = new SqliteCommand(sql, bd))
                {
                    for (int i = 0; i < valores.Length; i++)
                    {
                        comando.Parameters.AddWithValue("@p" + i, valores[i]);
                    }
                    using (SqliteDataReader lector = comando.ExecuteReader())
                    {
                        List<object> vFilas = new List<object>();
                        while ((maximo < 0 || vFilas.Count < maximo) && lector.Read())
                        {
                            object[] vFila = new object[lector.FieldCount];
                            for (int i = 0; i < vFila.Length; i++)
                            {
                                vFila[i] = lector.IsDBNull(i) ? null : lector.GetValue(i);
                            }
                            vFilas.Add(vFila);
                        }
                        return vFilas.ToArray();
                    }
                }
            }
        }

        static object[] Columna(object[] filas, int indice)
        {
            object[] vColumna = new object[filas.Length];
            for (int i = 0; i < filas.Length; i++)
            {
                vColumna[i] = ((object[])filas[i])[indice];
            }
            return vColumna;
        }

//*****************************************************METODOS ADO********************************
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            List<object> vFallidas = new List<object>();
            foreach (object[] vFila in (object[])Delta)
            {
                string[] vValores = new string[vFila.Length];
                for (int i = 0; i < vFila.Length; i++)
                {
                    vValores[i] = "@p" + i;
                }
                try
                {
                    Filas("insert into " + ProviderName + " values (" + string.Join(", ", vValores) + ")", -1, vFila);
                }
                catch (SqliteException)
                {
                    vFallidas.Add(vFila);
                }
            }
            ErrorCount = vFallidas.Count;
            return ErrorCount == 0 ? null : vFallidas.ToArray();
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            object[] vFilas = Filas(CommandText == "" ? "select * from " + ProviderName : CommandText, Count);
            RecsOut = vFilas.Length;
            return vFilas;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return Data;
        }

        public object AS_GetProviderNames()
        {
            return Columna(Filas("select name from sqlite_master where type = 'table'", -1), 0);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return Columna(Filas("pragma table_info(" + ProviderName + ")", -1), 1);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            object campo = Columna(Filas("pragma table_info(" + ProviderName + ")", 1), 1)[0];
            return Filas("select * from " + ProviderName + " where " + campo + " = @p0", -1, ((object[])Row)[0]);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Filas(CommandText, -1);
        }

//*****************************************************METODOS KACTUS********************************
        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = null;
            pStError = "";
            if (string.IsNullOrEmpty(Convert.ToString(pDataIN[0])))
            {
                pStError = "Debe ingresar el usuario";
                return 1;
            }
            usuario = Convert.ToString(pDataIN[0]);
            pDataOUT = new object[] { usuario, OperationContext.Current.SessionId };
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            List<object> vDatos = new List<object> { usuario, empresa };
            vDatos.AddRange(pDataIN);
            pDataOUT = vDatos.ToArray();
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Filas("create table if not exists SALIDAS (COD_PROG, FECHA)", -1);
            Filas("insert into SALIDAS values (@p0, @p1)", -1, pStCodProg, DateTime.Now);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            pDataOUT = new object[pArrPrograma.Length];
            for (int i = 0; i < pArrPrograma.Length; i++)
            {
                object[] vPath = Columna(Filas("select PATH from PROGRAMAS where COD_PROG = @p0", 1, pArrPrograma[i]), 0);
                pDataOUT[i] = vPath.Length == 0 ? "" : vPath[0] + " " + pStParams;
            }
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Filas("create table if not exists RMT (DATOS)", -1);
            Filas("insert into RMT values (@p0)", -1, string.Join("|", pDataIN));
            return 0;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            empresa = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = null;
            pStError = "";
            try
            {
                pDataOUT = Filas(Convert.ToString(pDataIN[0]), -1);
                return 0;
            }
            catch (SqliteException e)
            {
                pStError = e.Message;
                return 1;
            }
        }
    }
}
