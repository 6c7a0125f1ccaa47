#!/usr/bin/python3
"""Stand-in for an OAuth2 token endpoint and a protected API (not a real identity provider): a small
HTTP server on 127.0.0.1 for the connector and OAuth tests, which start it. The sign-in page is not
rebuilt: the tests request the redirect URI themselves, as the browser would.

    /usr/bin/python3 stubs/oauth_token_standin.py [port] [--exit-with-stdin]
        port 0 or none: a free port; the port is printed first. --exit-with-stdin: end when stdin closes,
        so the server goes with the test process that started it, even when that one is killed.

  POST /token       form: grant_type=authorization_code needs code, refresh_token needs refresh_token,
                    client_credentials needs client_id and client_secret.
                    -> 200 {access_token, token_type:"Bearer", refresh_token, expires_in}; the tokens are
                       computed from the request and signed with this server's own random key.
                    -> 400 {error:"invalid_grant", error_description} when the form lacks what its grant needs.
  GET  /protected   -> 200 {"ok": true, "sub": ...} for a bearer token this server issued;
                    -> 401 with WWW-Authenticate: Bearer for any other token or none.
  HEAD /protected   -> 405 (so a client falls back to GET).
"""
import base64
import hashlib
import hmac
import itertools
import json
import os
import secrets
import sys
import threading
import time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs

KEY = secrets.token_bytes(32)
COUNTER = itertools.count(1)
LOCK = threading.Lock()
NEEDS = {
    "authorization_code": ["code"],
    "refresh_token": ["refresh_token"],
    "client_credentials": ["client_id", "client_secret"],
}
EXPIRES_IN = 3600


def b64(data):
    return base64.urlsafe_b64encode(data).rstrip(b"=").decode()


def sign(kind, form):
    """A token that carries what it was issued for, and this server's signature over it."""
    with LOCK:
        n = next(COUNTER)
    claims = {
        "kind": kind,
        "grant": form.get("grant_type", ""),
        "sub": form.get("client_id", ""),
        "from": hashlib.sha256((form.get("code") or form.get("refresh_token") or form.get("client_secret") or "").encode()).hexdigest()[:16],
        "n": n,
        "iat": int(time.time()),
    }
    body = b64(json.dumps(claims, separators=(",", ":")).encode())
    mac = b64(hmac.new(KEY, body.encode(), hashlib.sha256).digest())
    return body + "." + mac


def verify(token, kind):
    try:
        body, mac = token.split(".", 1)
        if not hmac.compare_digest(mac, b64(hmac.new(KEY, body.encode(), hashlib.sha256).digest())):
            return None
        claims = json.loads(base64.urlsafe_b64decode(body + "=" * (-len(body) % 4)))
        if claims.get("kind") != kind or claims["iat"] + EXPIRES_IN < time.time():
            return None
        return claims
    except Exception:
        return None


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def log_message(self, *args):
        pass

    def reply(self, status, obj=None, headers=()):
        data = b"" if obj is None else json.dumps(obj).encode()
        self.send_response(status)
        for k, v in headers:
            self.send_header(k, v)
        if obj is not None:
            self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        if self.command != "HEAD":
            self.wfile.write(data)

    def do_POST(self):
        length = int(self.headers.get("Content-Length") or 0)
        raw = self.rfile.read(length).decode("utf-8", "replace")
        if self.path.split("?")[0] != "/token":
            return self.reply(404, {"error": "not_found"})
        form = {k: v[0] for k, v in parse_qs(raw, keep_blank_values=True).items()}
        grant = form.get("grant_type", "")
        if grant not in NEEDS:
            return self.reply(400, {"error": "invalid_grant",
                                    "error_description": f"grant_type '{grant}' is not supported"})
        missing = [f for f in NEEDS[grant] if not form.get(f)]
        if missing:
            return self.reply(400, {"error": "invalid_grant",
                                    "error_description": f"{grant} needs {', '.join(missing)}"})
        self.reply(200, {
            "access_token": sign("access", form),
            "token_type": "Bearer",
            "refresh_token": sign("refresh", form),
            "expires_in": EXPIRES_IN,
        })

    def protected(self):
        auth = self.headers.get("Authorization") or ""
        claims = verify(auth[7:].strip(), "access") if auth.lower().startswith("bearer ") else None
        if claims is None:
            return self.reply(401, {"error": "invalid_token"}, [("WWW-Authenticate", "Bearer")])
        self.reply(200, {"ok": True, "sub": claims["sub"], "grant": claims["grant"]})

    def do_GET(self):
        if self.path.split("?")[0] == "/protected":
            return self.protected()
        self.reply(404, {"error": "not_found"})

    def do_HEAD(self):
        if self.path.split("?")[0] == "/protected":
            return self.reply(405, None, [("Allow", "GET")])
        self.reply(404)


def main():
    args = [a for a in sys.argv[1:] if not a.startswith("--")]
    port = int(args[0]) if args else 0
    if "--exit-with-stdin" in sys.argv:
        threading.Thread(target=lambda: (sys.stdin.read(), os._exit(0)), daemon=True).start()
    server = ThreadingHTTPServer(("127.0.0.1", port), Handler)
    print(server.server_address[1], flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
