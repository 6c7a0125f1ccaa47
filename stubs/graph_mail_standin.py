#!/usr/bin/python3
"""Stand-in for Microsoft Graph mail (not the real service): a small HTTP server on 127.0.0.1 that
answers the calls Outlook365Action makes, computing each reply from the request and keeping the
state per mailbox. Used by the tests (started by them); never reachable from outside the machine.

    /usr/bin/python3 stubs/graph_mail_standin.py <port>

Graph calls (all need "Authorization: Bearer <non-empty>", else 401; errors as {"error":{code,message}}):
  /v1.0/me/...            the signed-in mailbox
  /v1.0/users/{id}/...    a mailbox added through the control calls below; any other id -> 404
  POST .../sendMail                      {message, saveToSentItems} -> 202
  POST .../messages                      -> 201, the stored draft with id and webLink
  POST .../messages/{id}/attachments     fileAttachment (base64 contentBytes) -> 201
  POST .../messages/{id}/attachments/createUploadSession {AttachmentItem} -> 201 {uploadUrl, nextExpectedRanges}
  PUT  /upload/{token}                   Content-Range: bytes a-b/total (the URL authorises) -> 200 / 201 / 416
  POST .../messages/{id}/send            -> 202
Control calls for the tests (no Graph):
  POST /_standin/mailboxes {"id": "..."}   add a mailbox reachable as users/{id}
  POST /_standin/throttle {"count": N}     answer the next N Graph calls with 429 and Retry-After: 1
  GET  /_standin/state                     everything stored, per mailbox
"""
import base64
import json
import re
import secrets
import sys
import threading
import uuid
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import unquote

LOCK = threading.Lock()
MAILBOXES = {"me": {"drafts": {}, "sent": [], "sentItems": []}}
SESSIONS = {}          # token -> {mailbox, draft, name, size, contentType, data}
THROTTLE = {"count": 0}


def new_mailbox():
    return {"drafts": {}, "sent": [], "sentItems": []}


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def log_message(self, fmt, *args):  # quiet
        pass

    # --- plumbing ---
    def body(self):
        length = int(self.headers.get("Content-Length") or 0)
        return self.rfile.read(length) if length else b""

    def reply(self, status, obj=None, headers=None):
        data = b"" if obj is None else json.dumps(obj).encode()
        self.send_response(status)
        for k, v in (headers or {}).items():
            self.send_header(k, v)
        if obj is not None:
            self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def error(self, status, code, message, headers=None):
        self.reply(status, {"error": {"code": code, "message": message}}, headers)

    def base(self):
        return "http://" + (self.headers.get("Host") or "127.0.0.1")

    # --- dispatch ---
    def do_GET(self):
        if self.path == "/_standin/state":
            with LOCK:
                return self.reply(200, {"mailboxes": MAILBOXES})
        self.graph("GET", b"")

    def do_POST(self):
        raw = self.body()
        if self.path == "/_standin/mailboxes":
            with LOCK:
                MAILBOXES.setdefault(json.loads(raw)["id"].lower(), new_mailbox())
            return self.reply(201, {})
        if self.path == "/_standin/throttle":
            with LOCK:
                THROTTLE["count"] = int(json.loads(raw)["count"])
            return self.reply(200, {})
        self.graph("POST", raw)

    def do_PUT(self):
        raw = self.body()
        m = re.fullmatch(r"/upload/([A-Za-z0-9_-]+)", self.path)
        if not m:
            return self.error(404, "ResourceNotFound", "Unknown upload URL.")
        self.upload(m.group(1), raw)

    # --- Graph ---
    def graph(self, method, raw):
        auth = self.headers.get("Authorization") or ""
        if not auth.startswith("Bearer ") or not auth[7:].strip():
            return self.error(401, "InvalidAuthenticationToken", "Access token is empty.")
        with LOCK:
            if THROTTLE["count"] > 0:
                THROTTLE["count"] -= 1
                return self.error(429, "ApplicationThrottled", "Too many requests.", {"Retry-After": "1"})
        m = re.fullmatch(r"/v1\.0/(me|users/([^/]+))/(.+)", self.path.split("?")[0])
        if not m:
            return self.error(404, "ResourceNotFound", f"Resource not found for the segment '{self.path}'.")
        key = "me" if m.group(1) == "me" else unquote(m.group(2)).lower()
        rest = m.group(3)
        with LOCK:
            box = MAILBOXES.get(key)
            if box is None:
                return self.error(404, "ErrorInvalidUser", f"The requested user '{unquote(m.group(2))}' is invalid.")
            try:
                payload = json.loads(raw) if raw else None
            except ValueError:
                return self.error(400, "RequestBodyRead", "The body is not JSON.")
            if method == "POST" and rest == "sendMail":
                if not isinstance(payload, dict) or not isinstance(payload.get("message"), dict):
                    return self.error(400, "ErrorInvalidRequest", "sendMail needs a message.")
                if not recipients(payload["message"]):
                    return self.error(400, "ErrorInvalidRecipients", "At least one recipient is not valid.")
                msg = dict(payload["message"], id=new_id(), isDraft=False)
                box["sent"].append(msg)
                if payload.get("saveToSentItems", True) is not False:
                    box["sentItems"].append(msg)
                return self.reply(202)
            if method == "POST" and rest == "messages":
                if not isinstance(payload, dict):
                    return self.error(400, "ErrorInvalidRequest", "The message is missing.")
                mid = new_id()
                draft = dict(payload, id=mid, isDraft=True,
                             webLink=f"{self.base()}/owa/?ItemID={mid}&exvsurl=1&viewmodel=ReadMessageItem")
                draft.setdefault("attachments", [])
                box["drafts"][mid] = draft
                return self.reply(201, draft)
            m2 = re.fullmatch(r"messages/([^/]+)(/.*)?", rest)
            if method == "POST" and m2:
                mid, tail = unquote(m2.group(1)), m2.group(2) or ""
                draft = box["drafts"].get(mid)
                if draft is None:
                    return self.error(404, "ErrorItemNotFound", "The specified object was not found in the store.")
                if tail == "/attachments":
                    if not isinstance(payload, dict) or "contentBytes" not in payload:
                        return self.error(400, "ErrorInvalidRequest", "fileAttachment needs contentBytes.")
                    att = dict(payload, id=new_id(), size=len(base64.b64decode(payload["contentBytes"])))
                    draft["attachments"].append(att)
                    return self.reply(201, att)
                if tail == "/attachments/createUploadSession":
                    item = (payload or {}).get("AttachmentItem") or {}
                    if item.get("attachmentType") != "file" or not item.get("name") or int(item.get("size") or 0) <= 0:
                        return self.error(400, "ErrorInvalidRequest", "AttachmentItem needs attachmentType file, name and size.")
                    token = secrets.token_urlsafe(16)
                    SESSIONS[token] = {"mailbox": key, "draft": mid, "name": item["name"], "size": int(item["size"]),
                                       "contentType": item.get("contentType") or "application/octet-stream", "data": bytearray(),
                                       "ranges": []}
                    return self.reply(201, {"uploadUrl": f"{self.base()}/upload/{token}",
                                            "expirationDateTime": "9999-12-31T00:00:00Z", "nextExpectedRanges": ["0-"]})
                if tail == "/send":
                    if not recipients(draft):
                        return self.error(400, "ErrorInvalidRecipients", "At least one recipient is not valid.")
                    draft["isDraft"] = False
                    del box["drafts"][mid]
                    box["sent"].append(draft)
                    box["sentItems"].append(draft)   # Graph keeps a sent draft in Sent Items
                    return self.reply(202)
            return self.error(400, "BadRequest", f"Unsupported request: {method} {self.path}")

    def upload(self, token, raw):
        with LOCK:
            s = SESSIONS.get(token)
            if s is None:
                return self.error(404, "ResourceNotFound", "The upload session does not exist or has ended.")
            m = re.fullmatch(r"bytes (\d+)-(\d+)/(\d+)", self.headers.get("Content-Range") or "")
            if not m:
                return self.error(400, "InvalidRequest", "Content-Range is missing.")
            a, b, total = (int(x) for x in m.groups())
            if a != len(s["data"]) or b < a or b - a + 1 != len(raw) or total != s["size"] or b >= total:
                return self.error(416, "InvalidRange",
                                  f"The range {a}-{b}/{total} does not continue the upload at {len(s['data'])}.")
            s["data"] += raw
            s["ranges"].append(f"{a}-{b}")
            if len(s["data"]) < s["size"]:
                return self.reply(200, {"expirationDateTime": "9999-12-31T00:00:00Z",
                                        "nextExpectedRanges": [f"{len(s['data'])}-"]})
            del SESSIONS[token]
            draft = MAILBOXES[s["mailbox"]]["drafts"].get(s["draft"])
            if draft is None:
                return self.error(404, "ErrorItemNotFound", "The draft is gone.")
            draft["attachments"].append({"@odata.type": "#microsoft.graph.fileAttachment", "id": new_id(),
                                         "name": s["name"], "contentType": s["contentType"], "size": s["size"], "uploadRanges": s["ranges"],
                                         "contentBytes": base64.b64encode(bytes(s["data"])).decode()})
            return self.reply(201)


def recipients(message):
    return [r for k in ("toRecipients", "ccRecipients", "bccRecipients") for r in (message.get(k) or [])]


def new_id():
    return "AAMk" + uuid.uuid4().hex


if __name__ == "__main__":
    server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
    server.daemon_threads = True
    print("listening", flush=True)
    server.serve_forever()
