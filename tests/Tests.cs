/// <summary>
/// Checks the module's _APM819 codes against a real TLS client. MakeKeys runs the openssl command
/// once to create a self-signed certificate and key that every test shares. Accept does the host's
/// listening and calls code 1 while an SslStream client connects from a thread-pool task. Transfer
/// pins a buffer into an ssl_data_t for codes 2 and 3. Each test binds its own listener on a port
/// the system picks, and MakeKeys needs an openssl executable that Process.Start can find.
/// </summary>
public unsafe class Tests
{
    // A self-signed certificate and key, made once in a temporary folder.
    static readonly string Dir = MakeKeys();
    static string MakeKeys()
    {
        string dir = System.IO.Directory.CreateDirectory(System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName())).FullName;
        // -nodes leaves the key unencrypted, so the PEM loads without a passphrase.
        var start = new System.Diagnostics.ProcessStartInfo("openssl", "req -x509 -newkey rsa:2048 -nodes -subj /CN=localhost -days 1 -keyout key.pem -out cert.pem") { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardError = true };
        // Standard error is drained before waiting, so a full pipe cannot stall openssl.
        using (var p = System.Diagnostics.Process.Start(start)) { p.StandardError.ReadToEnd(); p.WaitForExit(); }
        return dir;
    }
    // Does the host's part of code 1: listens, lets a TLS client connect and accepts it with the given key file.
    static void* Accept(string key, out System.Threading.Tasks.Task<System.Net.Security.SslStream> client)
    {
        using (var listener = new System.Net.Sockets.Socket(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp))
        {
            // Port 0 lets the system choose a free port, which is read back below for the client.
            listener.Bind(new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, 0));
            listener.Listen(1);
            int port = ((System.Net.IPEndPoint)listener.LocalEndPoint).Port;
            // The client runs on another thread because code 1 blocks in accept and the handshake
            // until the client's side finishes; the callback accepts the self-signed certificate.
            client = System.Threading.Tasks.Task.Run(() =>
            {
                var ssl = new System.Net.Security.SslStream(new System.Net.Sockets.TcpClient("127.0.0.1", port).GetStream(), false, (a, b, c, d) => true);
                ssl.AuthenticateAsClient("localhost");
                return ssl;
            });
            var block = new ssl_accept_t
            {
                socket = (uint)listener.Handle,
                certificate = (sbyte*)System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(System.IO.Path.Combine(Dir, "cert.pem")),
                key = (sbyte*)System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(System.IO.Path.Combine(Dir, key)),
            };
            // The using closes only the listener; the accepted connection has its own socket.
            return Module._APM819(1, &block);
        }
    }
    static int Transfer(ushort code, void* session, byte[] buffer)
    {
        fixed (byte* b = buffer)
        {
            // length is the read capacity for code 3 and the byte count to send for code 2.
            var block = new ssl_data_t { session = (ssl_st*)session, buffer = b, length = buffer.Length };
            return (int)Module._APM819(code, &block);
        }
    }

    [Xunit.Fact]
    public void UnknownCodeReturnsNull() => Xunit.Assert.True(Module._APM819(5, null) == null);

    [Xunit.Fact]
    public void LoadReturnsContext() => Xunit.Assert.True(Module._APM819(0, null) != null);

    [Xunit.Fact]
    public void AcceptCompletesHandshake()
    {
        Xunit.Assert.True(Accept("key.pem", out var client) != null);
        // Waiting at most ten seconds keeps a stalled handshake from hanging the test.
        Xunit.Assert.True(client.Wait(10000));
    }

    [Xunit.Fact]
    public void AcceptWithoutKeyFileReturnsNull() => Xunit.Assert.True(Accept("missing.pem", out _) == null);

    [Xunit.Fact]
    public void ReadReturnsClientBytes()
    {
        void* session = Accept("key.pem", out var client);
        client.Result.Write(new byte[] { 1, 2, 3 }, 0, 3);
        var buffer = new byte[16];
        Xunit.Assert.Equal(3, Transfer(3, session, buffer));
        Xunit.Assert.Equal(new byte[] { 1, 2, 3 }, System.Linq.Enumerable.Take(buffer, 3));
    }

    [Xunit.Fact]
    public void WriteReachesClient()
    {
        void* session = Accept("key.pem", out var client);
        Xunit.Assert.Equal(3, Transfer(2, session, new byte[] { 4, 5, 6 }));
        var buffer = new byte[16];
        Xunit.Assert.Equal(3, client.Result.Read(buffer, 0, 16));
        Xunit.Assert.Equal(new byte[] { 4, 5, 6 }, System.Linq.Enumerable.Take(buffer, 3));
    }

    [Xunit.Fact]
    public void CloseEndsClientStream()
    {
        void* session = Accept("key.pem", out var client);
        // Code 4 reports a finished close as the pointer value 1, and the client then reads 0
        // bytes, meaning end of stream.
        Xunit.Assert.True(Module._APM819(4, session) == (void*)1);
        Xunit.Assert.Equal(0, client.Result.Read(new byte[16], 0, 16));
    }
}
