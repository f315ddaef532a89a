/*
 * Opens a typed net.tcp client channel, with no security, for a contract interface T. It also
 * replaces each operation's serializer behaviour with one that passes the operation's own known
 * types to the serializer. Aplicar changes the contract description, so it runs before
 * CreateChannel, and on the host side before Open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string server, string port)
        {
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + server + ":" + port + "/" + typeof(T).Name));
            KnownTypesBehavior.Aplicar(factory.Endpoint.Contract);
            Channel = factory.CreateChannel();
        }
    }

    // Mono's message formatter leaves the operation's ServiceKnownType out for synchronous
    // operations; this behaviour hands them to the serializer, as .NET Framework does.
    public class KnownTypesBehavior : DataContractSerializerOperationBehavior
    {
        private readonly OperationDescription g_operacion;

        private KnownTypesBehavior(OperationDescription pOperacion)
            : base(pOperacion)
        {
            g_operacion = pOperacion;
        }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            // Union keeps the types passed in and adds the operation's types, skipping duplicates.
            return base.CreateSerializer(type, name, ns, knownTypes.Union(g_operacion.KnownTypes).ToList());
        }

        public static void Aplicar(ContractDescription pContrato)
        {
            foreach (var operacion in pContrato.Operations)
            {
                // Removing the default behaviour first means the operation's serializer is built
                // only by this subclass.
                operacion.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operacion.Behaviors.Add(new KnownTypesBehavior(operacion));
            }
        }
    }
}
