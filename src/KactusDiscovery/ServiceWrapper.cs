using System.ServiceModel;


namespace KactusDiscovery
{
    // Abre el canal de sesion WCF hacia el servicio valueB del servidor de aplicaciones valueA (host:puerto).
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> oFactory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
            Channel = oFactory.CreateChannel();
        }
    }
}
