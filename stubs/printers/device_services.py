#!/usr/bin/env python3
"""Printer stand-in, registration side (not the printers' code): the web login forms and SOAP services that
SyreVo's device registration (SyreVo.AccessDevice.DeviceRegistration) calls on a printer, for the two SNMP
printer stand-ins of start.sh (127.0.0.11, 127.0.0.12).

Per printer address it listens on
  - port 80 (web server): Command Center RX login POST /startwlm/login.cgi (or, with --web cc, Command Center login
    POST /start/login.cgi), the login's landing pages, and POST /remote/registration.cgi (needs the session cookie);
  - port 9090 (SOAP 1.1, namespace urn:kdm:device:services): login_system / logout_system (password encoded as
    stubs/KMWSDL.PasswordEncrypt does: Base64(SHA-256("user:password"))), get_service_information, register_service,
    get/set_system_setting (remote maintenance), get/set_network_setting(_capability) (HTTP proxy). Every call but
    login_system needs the session token in the SOAP header. Any other operation (e.g. a device setting sent as a
    whole envelope) is answered, without a token, <opResponse><result>SUCCESS</result></opResponse> in the request's namespace;
    every request is kept as soap_requests [{"operation", "body"}];
  - port 9100 (raw print port): each connection is read to its end and kept as raw_jobs [{"bytes", "sha256", "head"}].
The printer keeps what it is told (remote maintenance mode, proxy, registration) in memory; GET /_stub/state on the
web port shows it. It does not contact the management server itself.

Usage: python3 stubs/printers/device_services.py [--hosts 127.0.0.11,127.0.0.12] [--web-port 80] [--soap-port 9090]
       [--raw-port 9100] [--user Admin --password Admin] [--cc-password admin00] [--web ccrx|cc]
Addresses outside 127.0.0.0/8 are refused.
"""
import argparse
import base64
import hashlib
import http.server
import ipaddress
import json
import secrets
import socketserver
import threading
import urllib.parse
import xml.etree.ElementTree as ET

SOAP_ENV = "http://schemas.xmlsoap.org/soap/envelope/"
NS = "urn:kdm:device:services"
ARGS = None
DEVICES = {}
LOCK = threading.Lock()


def encode_password(user, password):
    return base64.b64encode(hashlib.sha256(f"{user}:{password}".encode()).digest()).decode()


def device(host):
    with LOCK:
        return DEVICES.setdefault(host, {
            "web_sessions": {}, "soap_tokens": set(),
            "remote_maintenance_mode": "OFF", "connect_mode": None,
            "http_proxy": {"proxy_mode": "PROXY_MODE_TYPE_OFF", "accounts": []},
            "registration": None, "registrations": 0, "raw_jobs": [], "soap_requests": []})


class WebHandler(http.server.BaseHTTPRequestHandler):
    def log_message(self, fmt, *args):
        pass

    def host(self):
        return self.server.server_address[0]

    def reply(self, code, body=b"", ctype="text/html", headers=()):
        self.send_response(code)
        for k, v in headers:
            self.send_header(k, v)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def form(self):
        n = int(self.headers.get("Content-Length") or 0)
        return {k: v[0] for k, v in urllib.parse.parse_qs(self.rfile.read(n).decode(), keep_blank_values=True).items()}

    def session(self):
        cookies = dict(c.strip().split("=", 1) for c in (self.headers.get("Cookie") or "").split(";") if "=" in c)
        return device(self.host())["web_sessions"].get(cookies.get("session"))

    def do_GET(self):
        path = urllib.parse.urlparse(self.path).path
        if path == "/_stub/state":
            d = device(self.host())
            state = {k: v for k, v in d.items() if k not in ("web_sessions", "soap_tokens")}
            return self.reply(200, json.dumps(state).encode(), "application/json")
        if path in ("/startwlm/Start_Wlm.htm", "/eng/index.htm", "/start/StartAccessDenied.htm"):
            return self.reply(200, b"<html><body>" + path.encode() + b"</body></html>")
        self.reply(404)

    def login(self, form, ok_file, fail_file):
        user, password, login_type = form.get("arg01_UserName", ""), form.get("arg02_Password", ""), form.get("arg03_LoginType", "")
        if login_type == ("_mode_off" if ARGS.web == "ccrx" else "1"):  # user login off: the device password alone
            good = password == ARGS.cc_password
        else:
            good = user == ARGS.user and password == ARGS.password
        if not good:
            return self.reply(302, headers=[("Location", fail_file)])
        sid = secrets.token_hex(8)
        device(self.host())["web_sessions"][sid] = "Administrator"
        self.reply(302, headers=[("Location", ok_file), ("Set-Cookie", f"session={sid}; Path=/"),
                                 ("Set-Cookie", "level=Administrator; Path=/")])

    def do_POST(self):
        path = urllib.parse.urlparse(self.path).path
        form = self.form()
        if path == "/startwlm/login.cgi" and ARGS.web == "ccrx":
            return self.login(form, "/startwlm/Start_Wlm.htm", "/startwlm/Start_Wlm.htm")
        if path == "/start/login.cgi" and ARGS.web == "cc":
            return self.login(form, form.get("okhtmfile", "/eng/index.htm"), form.get("failhtmfile", "/start/StartAccessDenied.htm"))
        if path == "/remote/registration.cgi":
            if self.session() != "Administrator":
                return self.reply(403)
            code = "success"
            if not form.get("server_url"):
                code = "ServerUrlIsMissing"
            elif form.get("proxy_host") and not form.get("proxy_port", "").isdigit():
                code = "IncorrectPort"
            else:
                d = device(self.host())
                d["registration"] = {"via": "http", **{k: v for k, v in form.items() if "password" not in k}}
                d["registrations"] += 1
            return self.reply(200, f"<result>{code}</result>".encode(), "text/xml")
        self.reply(404)


def q(tag):
    return f"{{{NS}}}{tag}"


def text(el, tag, default=None):
    child = el.find(q(tag)) if el is not None else None
    return child.text if child is not None and child.text is not None else default


def to_xml(parent, name, value):
    el = ET.SubElement(parent, q(name))
    if isinstance(value, dict):
        for k, v in value.items():
            if v is None:
                continue
            if isinstance(v, list):
                for item in v:
                    to_xml(el, k, item)
            else:
                to_xml(el, k, v)
    else:
        el.text = str(value)
    return el


KNOWN_OPS = ("login_system", "logout_system", "get_service_information", "get_system_setting", "set_system_setting",
             "get_network_setting_capability", "get_network_setting", "set_network_setting", "register_service")


class SoapHandler(http.server.BaseHTTPRequestHandler):
    def log_message(self, fmt, *args):
        pass

    def answer(self, status, op, values, ns=NS):
        env = ET.Element(f"{{{SOAP_ENV}}}Envelope")
        body = ET.SubElement(env, f"{{{SOAP_ENV}}}Body")
        if status == 200:
            for el in to_xml(body, op + "Response", values).iter():
                el.tag = f"{{{ns}}}{el.tag.split('}')[-1]}" if ns else el.tag.split("}")[-1]
        else:
            fault = ET.SubElement(body, f"{{{SOAP_ENV}}}Fault")
            ET.SubElement(fault, "faultstring").text = values
        data = ET.tostring(env)
        self.send_response(status)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_POST(self):
        n = int(self.headers.get("Content-Length") or 0)
        raw = self.rfile.read(n)
        d = device(self.server.server_address[0])
        try:
            env = ET.fromstring(raw)
            req = env.find(f"{{{SOAP_ENV}}}Body")[0]
        except Exception:
            d["soap_requests"].append({"operation": None, "body": raw.decode(errors="replace")})
            return self.answer(500, "", "malformed request")
        op = req.tag.split("}")[-1]
        d["soap_requests"].append({"operation": op, "body": raw.decode(errors="replace")})
        if op not in KNOWN_OPS:
            return self.answer(200, op, {"result": "SUCCESS"}, req.tag[1:].split("}")[0] if req.tag.startswith("{") else "")
        token = text(env.find(f"{{{SOAP_ENV}}}Header"), "usertoken")
        if op == "login_system":
            user, password = text(req, "userid", ""), text(req, "password", "")
            if user != ARGS.user:
                return self.answer(200, op, {"result": "RESULT_CODE_TYPE_INVALID_LOGIN_NAME"})
            if password != encode_password(ARGS.user, ARGS.password):
                return self.answer(200, op, {"result": "RESULT_CODE_TYPE_INVALID_PASSWORD"})
            new_token = secrets.token_hex(8)
            d["soap_tokens"].add(new_token)
            return self.answer(200, op, {"result": "SUCCESS", "usertoken": {"token": new_token}})
        if token not in d["soap_tokens"]:
            return self.answer(500, op, "not logged in")
        if op == "logout_system":
            d["soap_tokens"].discard(token)
            return self.answer(200, op, {"result": "SUCCESS"})
        if op == "get_service_information":
            return self.answer(200, op, {"result": "SUCCESS"})
        if op == "get_system_setting":
            return self.answer(200, op, {"result": "SUCCESS", "information": {"remote_maintenance_setting": {
                "remote_maintenance_mode": d["remote_maintenance_mode"], "connect_mode": d["connect_mode"]}}})
        if op == "set_system_setting":
            setting = req.find(q("information")).find(q("remote_maintenance_setting"))
            d["remote_maintenance_mode"] = text(setting, "remote_maintenance_mode", d["remote_maintenance_mode"])
            d["connect_mode"] = text(setting, "connect_mode", d["connect_mode"])
            return self.answer(200, op, {"result": "SUCCESS"})
        if op == "get_network_setting_capability":
            return self.answer(200, op, {"result": "SUCCESS"})
        if op == "get_network_setting":
            p = d["http_proxy"]
            return self.answer(200, op, {"result": "SUCCESS", "information": {"http_proxy": {
                **{k: v for k, v in p.items() if k != "accounts"}, "proxy_account": p["accounts"]}}})
        if op == "set_network_setting":
            el = req.find(q("information")).find(q("http_proxy"))
            proxy = {c.tag.split("}")[-1]: c.text for c in el if c.tag != q("proxy_account") and len(c) == 0}
            proxy["accounts"] = [{"service_type": text(a, "service_type"), "user_name": text(a, "user_name")}
                                 for a in el.findall(q("proxy_account"))]
            d["http_proxy"] = proxy
            return self.answer(200, op, {"result": "SUCCESS"})
        if op == "register_service":
            if d["remote_maintenance_mode"] != "ON":
                return self.answer(200, op, {"result": "RESULT_CODE_TYPE_NON_REGISTRATION_ERROR"})
            if not text(req, "server_url"):
                return self.answer(200, op, {"result": "RESULT_CODE_TYPE_HTTP_INVALID_PARAMETERS"})
            d["registration"] = {"via": "wsdl", "server_url": text(req, "server_url"), "access_code": text(req, "access_code"),
                                 "description": text(req, "description"), "user_name": text(req, "user_name"),
                                 "connect_mode": d["connect_mode"]}
            d["registrations"] += 1
            return self.answer(200, op, {"result": "SUCCESS"})


class RawServer(socketserver.ThreadingTCPServer):
    allow_reuse_address = daemon_threads = True


class RawHandler(socketserver.BaseRequestHandler):
    def handle(self):
        data = bytearray()
        while chunk := self.request.recv(65536):
            data += chunk
        device(self.server.server_address[0])["raw_jobs"].append({
            "bytes": len(data), "sha256": hashlib.sha256(data).hexdigest(), "head": data[:64].decode(errors="replace")})


def main():
    global ARGS
    p = argparse.ArgumentParser()
    p.add_argument("--hosts", default="127.0.0.11,127.0.0.12")
    p.add_argument("--web-port", type=int, default=80)
    p.add_argument("--soap-port", type=int, default=9090)
    p.add_argument("--raw-port", type=int, default=9100)
    p.add_argument("--user", default="Admin")
    p.add_argument("--password", default="Admin")
    p.add_argument("--cc-password", default="admin00")
    p.add_argument("--web", choices=["ccrx", "cc"], default="ccrx")
    ARGS = p.parse_args()
    ET.register_namespace("soap", SOAP_ENV)
    ET.register_namespace("", NS)
    servers = []
    for host in ARGS.hosts.split(","):
        if not ipaddress.ip_address(host).is_loopback:
            raise SystemExit(f"refusing non-loopback address {host}")
        servers.append(http.server.ThreadingHTTPServer((host, ARGS.web_port), WebHandler))
        servers.append(http.server.ThreadingHTTPServer((host, ARGS.soap_port), SoapHandler))
        servers.append(RawServer((host, ARGS.raw_port), RawHandler))
    for s in servers:
        threading.Thread(target=s.serve_forever, daemon=True).start()
    print(f"printer registration stand-ins on {ARGS.hosts} (web :{ARGS.web_port}, SOAP :{ARGS.soap_port}, raw :{ARGS.raw_port})", flush=True)
    threading.Event().wait()


if __name__ == "__main__":
    main()
