/*
 * Creates the socket TcpClient and UdpClient types through reflection at run time, by type name,
 * and wraps them in small proxy classes. Each constructor finds the type, looks up the constructor
 * and methods it needs, then creates the underlying instance. Later calls pass through to that
 * instance with MethodInfo.Invoke. TcpClientProxy also exposes the instance's Client property
 * wrapped by NetworkClient.FromObject.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Net;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace __livexaml {
internal class TcpClientProxy {
    private MethodInfo connectAsync_method;
    private PropertyInfo client_property;
    private NetworkClient client_object;
    private object this_ { get; }

    public NetworkClient Client {
        get {
            if (this_ == null) {
                throw new InvalidOperationException("Object is not initialized yet");

            }
            // The wrapper is built once, on first access, and cached, so later reads return the
            // same NetworkClient.
            if (client_object == null) {
                client_object = NetworkClient.FromObject(client_property.GetValue(this_));
            }
            return client_object;
        }
    }

    public TcpClientProxy() {
        var type = ReflectionHelper.FindType("System.Net.Sockets.TcpClient");
        if (type == null) {
            ErrorReporter.ReportError("Couldn't find TcpClient type. Please make sure linking is disabled for iOS/Android project.");
        }
        var constructor = ReflectionHelper.GetConstructor(type, new Type[0]);
        connectAsync_method = MethodFinder.GetMethod(type, "ConnectAsync", true, new Type[] { typeof (string), typeof (int) });
        client_property = type.GetRuntimeProperty("Client");
        // The instance is created last, after the method and property lookups it depends on.
        this_ = constructor.Invoke(new object[] {});
    }

    internal Task ConnectAsync(string host, int port) {
        // The cast returns the Task produced by TcpClient.ConnectAsync(host, port), so callers can
        // await the connection.
        return (Task) connectAsync_method.Invoke(this_, new object[] {host, port});
    }
}

internal class UdpClientProxy {
    public object Object { get; private set; }
    private MethodInfo beginReceive_method;
    private MethodInfo endReceive_method;

    public UdpClientProxy(int port) {
        var udpType = ReflectionHelper.FindType("System.Net.Sockets.UdpClient");
        var ctor = ReflectionHelper.GetConstructor(udpType, new Type[] { typeof(int) });
        var endPointType = ReflectionHelper.FindType("System.Net.IPEndPoint");
        beginReceive_method = MethodFinder.GetMethod(udpType, "BeginReceive", true, new Type[] { typeof(AsyncCallback), typeof(object) });
        // EndReceive's second parameter is a ref IPEndPoint, so the lookup needs the by-ref type
        // of IPEndPoint to match that signature.
        endReceive_method = MethodFinder.GetMethod(udpType, "EndReceive", true, new Type[] { typeof(IAsyncResult), endPointType.MakeByRefType() });
        Object = ctor.Invoke(new object[] { port });
    }

    public void BeginReceive(AsyncCallback ac, object data) {
        beginReceive_method.Invoke(Object, new object[] { ac, data });
    }

    public byte[] EndReceive(IAsyncResult ar, ref object remote) {
        var args = new object[] { ar, remote };
        var result = (byte[])endReceive_method.Invoke(Object, args);
        // Reflection writes ref-parameter results back into the args array, so the sender endpoint
        // is read from args[1] after the call and copied into remote.
        remote = args[1];
        return result;
    }
}
}
