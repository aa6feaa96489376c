// Does the host program's part: loads the module, then serves each client once through _APM819.
internal static class Example
{
    static unsafe void Main(string[] args)
    {
        // Code 0 takes no block; the value printed is the server context pointer as a number, so 0
        // means the context was not made.
        System.Console.WriteLine("load: " + (long)Module._APM819(0, null));
        // The using keeps the listener reachable, so the GC cannot close its socket while the loop runs.
        using (var listener = new System.Net.Sockets.Socket(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp))
        {
            // args[0] is the port, args[1] the certificate PEM path and args[2] the key PEM path;
            // with fewer arguments this throws before anything listens.
            listener.Bind(new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, int.Parse(args[0])));
            listener.Listen(10);
            // The module calls accept on this listening handle itself, and the ANSI path copies
            // stay allocated across every loop pass.
            var accept = new ssl_accept_t
            {
                socket = (uint)listener.Handle,
                certificate = (sbyte*)System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(args[1]),
                key = (sbyte*)System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(args[2]),
            };
            var buffer = new byte[4096];
            // Pinning once keeps b valid for every session the loop serves.
            fixed (byte* b = buffer)
            {
                while (true)
                {
                    // Blocks until a client connects and finishes the TLS handshake; null means
                    // the handshake failed, so the loop waits for the next client.
                    void* session = Module._APM819(1, &accept);
                    System.Console.WriteLine("accept: " + (long)session);
                    if (session == null)
                        continue;
                    var data = new ssl_data_t { session = (ssl_st*)session, buffer = b, length = buffer.Length };
                    // Going in, length is the capacity of 4096; the result replaces it, so code 2
                    // sends back exactly the bytes just read.
                    data.length = (int)Module._APM819(3, &data);
                    System.Console.WriteLine("read: " + data.length);
                    System.Console.WriteLine("write: " + (int)Module._APM819(2, &data));
                    System.Console.WriteLine("close: " + (int)Module._APM819(4, session));
                }
            }
        }
    }
}
