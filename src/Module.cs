internal partial class Module
{
    /// <summary>
    /// The imports below bind by name to exports of the native "ssl" library, and accept binds to
    /// "libc"; PreserveSig hands back the native return value as is, so OpenSSL status codes reach
    /// callers unchanged, e.g. SSL_accept gives 1 on a completed handshake and zero or less
    /// otherwise.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("ssl")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int SSL_accept(ssl_st* p0);
    /// <summary>
    /// Puts the session in server mode, so the handshake run by a later SSL_accept, SSL_read or
    /// SSL_write acts as the server side.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("ssl")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void SSL_set_accept_state(ssl_st* p0);
    /// <summary>
    /// p1 is a NUL-terminated file path passed as sbyte*, and p2 is the OpenSSL file-type constant;
    /// the result is 1 on success.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("ssl")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int SSL_use_certificate_file(ssl_st* p0, sbyte* p1, int p2);
    /// <summary>
    /// The key is loaded into the same session as the certificate above and must belong to that
    /// certificate; the result is 1 on success.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("ssl")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int SSL_use_RSAPrivateKey_file(ssl_st* p0, sbyte* p1, int p2);
    /// <summary>
    /// p1 is the connected socket descriptor; accept below returns it as uint, so it must be
    /// converted to int before being passed here.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("ssl")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int SSL_set_fd(ssl_st* p0, int p1);
    /// <summary>
    /// Returns a shared method table for a server that negotiates the highest protocol version both
    /// peers support; it is not freed by the caller.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("ssl")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe ssl_method_st* SSLv23_server_method();
    /// <summary>
    /// Returns null if the context cannot be created; sessions made from it with SSL_new inherit
    /// its settings.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("ssl")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe ssl_ctx_st* SSL_CTX_new(ssl_method_st* p0);
    [System.Runtime.InteropServices.DllImport("ssl")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe ssl_st* SSL_new(ssl_ctx_st* p0);
    /// <summary>
    /// p2 must hold the size of the buffer at p1 on entry and receives the peer address length; the
    /// -1 error result arrives through the uint return as 0xFFFFFFFF.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("libc")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe uint accept(uint p0, sockaddr* p1, int* p2);
    /// <summary>
    /// Library setup; call it and SSL_load_error_strings before creating any context.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("ssl")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern int SSL_library_init();
    [System.Runtime.InteropServices.DllImport("ssl")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void SSL_load_error_strings();
    /// <summary>
    /// Reads at most p2 bytes into p1 and returns the count read.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("ssl")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int SSL_read(ssl_st* p0, void* p1, int p2);
    [System.Runtime.InteropServices.DllImport("ssl")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int SSL_write(ssl_st* p0, void* p1, int p2);
    /// <summary>
    /// Resets the session so it can serve a new connection while keeping its context.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("ssl")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int SSL_clear(ssl_st* p0);
    [System.Runtime.InteropServices.DllImport("ssl")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int SSL_shutdown(ssl_st* p0);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int o(void* p0, uint p1, void* p2);
    public static unsafe int ReadData(ssl_data_t* p)
    {
        // The block holds three fields: the session, the buffer and the length. They are read as
        // ssl_data_t fields, so pointers keep their full width in a 64-bit process.
        // The OpenSSL result passes through unchanged: a byte count, or zero or less on failure.
        return SSL_read(p->session, p->buffer, p->length);
    }
    /// <summary>
    /// Uses the same ssl_data_t block as ReadData, returning the count of bytes written or zero or
    /// less on failure.
    /// </summary>
    public static unsafe int WriteData(ssl_data_t* p)
    {
        return SSL_write(p->session, p->buffer, p->length);
    }
    public static unsafe int CloseSession(void* p)
    {
        // Shutdown runs before clear so the peer is sent the close notice while the session state
        // still exists; its result is ignored.
        SSL_shutdown((ssl_st*)p);
        SSL_clear((ssl_st*)p);
        // The session object is reset but not freed, and 1 is returned whatever the shutdown
        // produced.
        return 1;
    }
    /// <summary>
    /// Dispatches by operation code p; q points to the argument block whose type depends on p, and
    /// integer results are widened into the returned pointer.
    /// </summary>
    public static unsafe void* _APM819(ushort p, void* q)
    {
        // Example: p = 3 with a block asking for 512 bytes returns (void*)512 when 512 bytes
        // arrive, and the caller casts it back to int; a -1 result comes back with all pointer
        // bits set.
        switch (p)
        {
            case 0:
                // Code 0 ignores q.
                return ServerContext;
            case 1:
                return AcceptSession((ssl_accept_t*)q);
            case 2:
                return (void*)WriteData((ssl_data_t*)q);
            case 3:
                return (void*)ReadData((ssl_data_t*)q);
            case 4:
                return (void*)CloseSession(q);
        }
        // Any other code returns null, the same value codes 2 to 4 give for a zero result.
        return null;
    }
}
