// Opaque OpenSSL and socket types: the module only passes pointers to them.
internal struct ssl_st { }
internal struct ssl_ctx_st { }
internal struct ssl_method_st { }
internal struct sockaddr { }
// The block that the host fills for codes 2 and 3.
internal unsafe struct ssl_data_t
{
    public ssl_st* session;
    public void* buffer;
    public int length;
}
// The block that the host fills for code 1: its listening socket and the PEM files to load.
internal unsafe struct ssl_accept_t
{
    public uint socket;
    public sbyte* certificate;
    public sbyte* key;
}
