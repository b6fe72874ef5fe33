/*
 * Builds a WCF client channel for contract T over net.tcp with no security, and replaces each
 * operation's data contract serializer with one that also knows object[]. The server host runs the
 * same TiposConocidos.Aplicar on its endpoint, so both ends can pass object[] values in parameters
 * typed as object.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string servidor, string puerto)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                                            new EndpointAddress("net.tcp://" + servidor + ":" + puerto + "/" + typeof(T).Name));
            // Must run before CreateChannel, which opens the factory and applies the operation
            // behaviors as they stand at that moment.
            TiposConocidos.Aplicar(factory.Endpoint.Contract);
            Channel = factory.CreateChannel();
        }
    }

    // Mono solo copia [ServiceKnownType] en las operaciones asincronas: object[] se declara aqui.
    public class TiposConocidos : DataContractSerializerOperationBehavior
    {
        public TiposConocidos(OperationDescription operacion) : base(operacion)
        {
        }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            List<Type> vTipos = new List<Type>(knownTypes);
            vTipos.Add(typeof(object[]));
            return new DataContractSerializer(type, name, ns, vTipos);
        }

        public static void Aplicar(ContractDescription contrato)
        {
            foreach (OperationDescription operacion in contrato.Operations)
            {
                operacion.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operacion.Behaviors.Add(new TiposConocidos(operacion));
            }
        }
    }
}
