internal partial class Module
{
    // The server context that every session is made from; code 0 hands it to the host.
    public static unsafe ssl_ctx_st* ServerContext;
    static unsafe Module()
    {
        SSL_library_init();
        SSL_load_error_strings();
        ServerContext = SSL_CTX_new(SSLv23_server_method());
    }
    public static unsafe ssl_st* AcceptSession(ssl_accept_t* q)
    {
        ssl_st* s = SSL_new(ServerContext);
        // Type 1 is PEM. A file that fails to load makes the handshake below fail.
        SSL_use_certificate_file(s, q->certificate, 1);
        SSL_use_RSAPrivateKey_file(s, q->key, 1);
        SSL_set_fd(s, (int)accept(q->socket, null, null));
        SSL_set_accept_state(s);
        return SSL_accept(s) == 1 ? s : null;
    }
}
