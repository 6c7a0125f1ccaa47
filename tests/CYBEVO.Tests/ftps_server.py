# Explicit FTPS server for MailTests (pyftpdlib's TLS_FTPHandler, Debian python3-pyftpdlib + python3-openssl),
# on 127.0.0.1 only: ftps_server.py <port> <root> <user> <password> <cert.pem> <key.pem>
import sys
from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import TLS_FTPHandler
from pyftpdlib.servers import FTPServer

port, root, user, password, cert, key = sys.argv[1:7]
authorizer = DummyAuthorizer()
authorizer.add_user(user, password, root, perm="elradfmwMT")
handler = TLS_FTPHandler
handler.certfile, handler.keyfile, handler.authorizer = cert, key, authorizer
FTPServer(("127.0.0.1", int(port)), handler).serve_forever()
