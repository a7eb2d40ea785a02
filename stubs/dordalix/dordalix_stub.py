#!/usr/bin/env python3
# DORDALIX stand-in: a plain local replacement for the remote management server that the gateway
# registers with and syncs from (the real server commands other machines and is not rebuilt).
# It answers, on 127.0.0.1 only, the routes that SyreVo.Utility.Communication's KFSGWClient and SyreVo.Main.Update's DordalixClient call,
# with XML bodies as those clients serialize them (SyreVo.Utility.DomainModel TMMSHttpInterface models). It keeps what it
# receives in memory and shows it to tests under /_stub/... (see the routes at the end).
# Standard library only. Start:  python3 stubs/dordalix/dordalix_stub.py --help
import argparse
import base64
import email.parser
import hashlib
import io
import itertools
import json
import os
import re
import secrets
import threading
import time
import urllib.parse
import xml.etree.ElementTree as ET
import zipfile
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

XSI = "http://www.w3.org/2001/XMLSchema-instance"
ET.register_namespace("xsi", XSI)
ET.register_namespace("xsd", "http://www.w3.org/2001/XMLSchema")

LOCK = threading.RLock()
SEQ = itertools.count(1)
STATE = {"access": {}, "refresh": {}, "agents": {}, "devices": {}, "tasks": {}, "packages": {}}
RECEIVED = []
ARGS = None


def save_state():
    # Packages come from the command line (or /_stub/packages) and are not kept.
    if ARGS.state:
        with open(ARGS.state, "w") as f:
            json.dump({k: v for k, v in STATE.items() if k != "packages"}, f)


def parse_xml(text):
    # The clients declare utf-16 while sending utf-8 text: parse the text without its declaration.
    return ET.fromstring(re.sub(r"^\s*<\?xml[^>]*\?>", "", text or ""))


def to_xml(el):
    return ET.tostring(el, encoding="unicode")


def sub(parent, tag, text=None):
    el = ET.SubElement(parent, tag)
    if text is not None:
        el.text = str(text)
    return el


def norm(name):
    return name.replace("_", "").replace("-", "").lower()


def merge_children(stored, posted, extra_tags=()):
    # Replaces the stored children that carry the tags present in posted (or named by extra_tags); the agent
    # setting is merged field by field, as the gateway posts only the fields it changes.
    tags = {c.tag for c in posted} | {t for t in extra_tags}
    kept = stored.find("agent_setting")
    for c in [c for c in stored if c.tag in tags and c is not kept]:
        stored.remove(c)
    for c in posted:
        if c.tag == "agent_setting" and kept is not None:
            merge_children(kept, list(c))
        else:
            stored.append(c)


def ordered(el, tags):
    el[:] = sorted(el, key=lambda c: tags.index(c.tag) if c.tag in tags else len(tags))


def error(code, message):
    root = ET.Element("error")
    sub(root, "code", code)
    sub(root, "message", message)
    return to_xml(root)


def group_agent_configuration(agent_id, base):
    # The configuration that the server gives an agent of its group at registration.
    conf = ET.Element("agent_configuration")
    for report_type, route in (("AGENT_LOG", "agent_log"), ("AGENT_AUDIT_LOG", "audit_log")):
        log = sub(conf, "log_submission")
        sub(log, "polling_interval", 24)
        sub(log, "report_type", report_type)
        sub(log, "format", "ZIP")
        sub(log, "upload_url", "%s/api/agents/%s/logs/%s" % (base, agent_id, route))
        sub(log, "reporting_time", ARGS.reporting_time)
    group = sub(conf, "group_information")
    sub(group, "group_name", ARGS.group_name)
    if ARGS.description:
        sub(group, "description", ARGS.description)
    conf.append(group_agent_setting())
    return conf


def group_agent_setting():
    setting = ET.Element("agent_setting")
    sub(setting, "discovery_interval", ARGS.discovery_interval)
    upgrade = sub(setting, "auto_upgrade_setting")
    sub(upgrade, "auto_upgrade", "OFF")
    sub(upgrade, "time_setting_type", "REGISTRATION_TIME")
    sub(upgrade, "check_time", "00:00")
    sub(setting, "task_execution", ARGS.task_execution)
    return setting


def issue_tokens(client_id, refresh=None):
    access = secrets.token_hex(16)
    refresh = refresh or secrets.token_hex(24)
    STATE["access"][access] = {"client_id": client_id, "expires": time.time() + ARGS.token_ttl}
    STATE["refresh"][refresh] = client_id
    root = ET.Element("response")
    sub(root, "access-token", access)
    sub(root, "access-token-expiry", ARGS.token_ttl)
    sub(root, "refresh-token", refresh)
    return to_xml(root)


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"
    server_version = "DordalixStandIn/1.0"

    # ---- plumbing -------------------------------------------------------------------------------
    def read_body(self):
        if self.headers.get("Transfer-Encoding", "").lower() == "chunked":
            data = b""
            while True:
                size = int(self.rfile.readline().split(b";")[0].strip() or b"0", 16)
                if size == 0:
                    while self.rfile.readline().strip():
                        pass
                    return data
                data += self.rfile.read(size)
                self.rfile.readline()
        return self.rfile.read(int(self.headers.get("Content-Length") or 0))

    def reply(self, status, body="", ctype="application/xml; charset=utf-8"):
        data = body if isinstance(body, bytes) else body.encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)
        if self.record is not None:
            self.record["status"] = status

    def base_url(self):
        return "http://" + (self.headers.get("Host") or "%s:%d" % self.server.server_address)

    def auth_params(self):
        value = self.headers.get("Authorization") or ""
        if not value.startswith("TmmsAuth"):
            return {}
        rest = value[len("TmmsAuth"):].strip()
        params = dict(re.findall(r'([\w-]+)="([^"]*)"', rest))
        if not params and rest:
            params["access-token"] = rest  # a per-device token is sent unwrapped
        return params

    def client_of_token(self):
        token = self.auth_params().get("access-token")
        entry = STATE["access"].get(token)
        if entry is None or entry["expires"] < time.time():
            return None
        return entry["client_id"]

    def handle_any(self, method):
        url = urllib.parse.urlsplit(self.path)
        path = url.path.rstrip("/") or "/"
        query = dict(urllib.parse.parse_qsl(url.query))
        raw = self.read_body() if method in ("POST", "PUT") else b""
        self.record = None
        if not path.startswith("/_stub"):
            self.record = {"seq": next(SEQ), "time": time.time(), "method": method, "path": path,
                           "query": query, "client_id": self.auth_params().get("client-id")}
            self.record.update(describe_body(self.headers.get("Content-Type") or "", raw))
            with LOCK:
                RECEIVED.append(self.record)
        try:
            with LOCK:
                self.route(method, path, query, raw)
        except ET.ParseError as ex:
            self.reply(400, error("bad-request", "invalid XML: %s" % ex))
        except Exception as ex:
            self.reply(500, error("internal-error", repr(ex)))

    def do_GET(self):
        self.handle_any("GET")

    def do_POST(self):
        self.handle_any("POST")

    def do_PUT(self):
        self.handle_any("PUT")

    def do_DELETE(self):
        self.handle_any("DELETE")

    # ---- routes ---------------------------------------------------------------------------------
    def route(self, method, path, query, raw):
        text = raw.decode("utf-8", "replace")
        if path.startswith("/_stub"):
            return self.stub_route(method, path, query, text)
        if path == "/" and method == "GET":
            return self.reply(200, "DORDALIX stand-in", "text/plain")
        if path == "/api/auth/token" and method == "POST":
            return self.auth(parse_xml(text))
        if path == "/api/gwconfiguration" and method == "POST":
            return self.gw_configuration(parse_xml(text))
        client = self.client_of_token()
        if client is None:
            return self.reply(401, error("invalid-token", "Access token is missing, unknown or expired."))
        m = re.fullmatch(r"/api/agents/([^/]+)/logs/(audit_log|agent_log)", path)
        if m and method == "POST":
            return self.upload_log(m.group(1), m.group(2))
        m = re.fullmatch(r"/api/agents/([^/]+)/discovereddevice", path)
        if m and method == "POST":
            return self.discovered_devices(m.group(1), parse_xml(text))
        if path == "/api/agents" and method == "POST":
            return self.post_agent(parse_xml(text), query.get("mode"))
        m = re.fullmatch(r"/api/agents/([^/]+)", path)
        if m and method == "GET":
            return self.get_agent(m.group(1))
        if path == "/api/agent-config" and method == "POST":
            return self.agent_config(parse_xml(text))
        if path == "/api/devices" and method == "POST":
            return self.post_device(parse_xml(text), query.get("mode"), client)
        if path == "/api/devices" and method == "GET":
            return self.agent_devices(query)
        m = re.fullmatch(r"/api/devices/([^/]+)/(alerts|consumable|counters)", path)
        if m and method == "POST":
            return self.device_data(m.group(1), m.group(2), text)
        m = re.fullmatch(r"/api/devices/([^/]+)", path)
        if m and method == "GET":
            return self.get_device(m.group(1))
        if path == "/api/device-config" and method == "POST":
            return self.device_config(parse_xml(text))
        if path == "/api/packages" and method == "GET":
            return self.packages(query.get("type", ""))
        m = re.fullmatch(r"/api/packages/([^/]+)/file", path)
        if m and method == "GET":
            return self.package_file(m.group(1))
        m = re.fullmatch(r"/api/reservedtask/([^/]+)", path)
        if m and method == "GET":
            return self.reserved_tasks(m.group(1))
        if m and method == "POST":
            return self.reserved_task_progress(m.group(1), parse_xml(text))
        self.reply(404, error("not-found", "No such resource."))

    def auth(self, req):
        grant = req.findtext("grant-type")
        client_id = req.findtext("client-id")
        if grant == "refresh":
            refresh = req.findtext("refresh-token")
            if STATE["refresh"].get(refresh) != client_id:
                return self.reply(401, error("bad-refresh-token", "The refresh token is not valid."))
            body = issue_tokens(client_id, refresh)
        elif grant == "code":
            if not ARGS.access_code or req.findtext("code") != ARGS.access_code:
                return self.reply(401, error("bad-code", "The access code is not valid."))
            body = issue_tokens(client_id)
        elif grant == "password":
            user, _, code = (req.findtext("username") or "").rpartition(":")
            if not ARGS.user or (user, req.findtext("password"), code) != (ARGS.user, ARGS.password, ARGS.access_code):
                return self.reply(401, error("bad-password", "The user name or password is not valid."))
            body = issue_tokens(client_id)
        else:
            return self.reply(400, error("bad-request", "Unknown grant type."))
        save_state()
        self.reply(200, body)

    def gw_configuration(self, req):
        if not ARGS.pin or req.findtext("pin_code") != ARGS.pin:
            return self.reply(401, error("bad-code", "The PIN code is not valid."))
        root = ET.Element("response")
        sub(root, "url", self.base_url())
        sub(root, "group_name", ARGS.group_name)
        sub(root, "access_code", ARGS.access_code)
        if ARGS.description:
            sub(root, "description", ARGS.description)
        root.append(group_agent_setting())
        self.reply(200, to_xml(root))

    def post_agent(self, req, mode):
        agent = req.find("agent")
        agent_id = agent.findtext("agent_id") if agent is not None else None
        if not agent_id:
            return self.reply(400, error("bad-request", "agent_id is missing."))
        stored = STATE["agents"].get(agent_id)
        if stored is None and mode == "update-only":
            return self.reply(404, error("not-found", "The agent is not registered."))
        if stored is None:
            new = ET.Element("agent")
            sub(new, "agent_id", agent_id)
            new.append(group_agent_configuration(agent_id, self.base_url()))
            stored = {"xml": to_xml(new), "logs": [], "discovered": []}
            STATE["agents"][agent_id] = stored
        current = parse_xml(stored["xml"])
        if agent.find("agent_properties") is not None:
            merge_children(current, [agent.find("agent_properties")])
        if agent.find("agent_configuration") is not None:
            merge_children(current.find("agent_configuration"), list(agent.find("agent_configuration")))
        ordered(current, ["agent_id", "agent_properties", "agent_configuration"])
        stored["xml"] = to_xml(current)
        save_state()
        self.reply(200, result_xml("success", "registered" if mode != "update-only" else "updated"))

    def get_agent(self, agent_id):
        stored = STATE["agents"].get(agent_id)
        if stored is None:
            return self.reply(404, error("not-found", "The agent is not registered."))
        root = ET.Element("response")
        root.append(parse_xml(stored["xml"]))
        self.reply(200, to_xml(root))

    def agent_config(self, req):
        results = ET.Element("response")
        for update in req.findall("agent_config_update"):
            entry = update.find("agent")
            agent_id = entry.findtext("agent_id") if entry is not None else None
            stored = STATE["agents"].get(agent_id)
            if stored is None:
                return self.reply(404, error("not-found", "The agent is not registered."))
            current = parse_xml(stored["xml"])
            conf = current.find("agent_configuration")
            names = {norm(u.text or "") for u in update.iter("update")}
            known = ("xmpp_setting", "discovery_setting", "log_submission", "customization_setting",
                     "group_information", "agent_setting")
            posted = entry.find("agent_configuration")
            merge_children(conf, list(posted) if posted is not None else [],
                           [t for t in known if norm(t) in names])
            if entry.find("agent_properties") is not None:
                merge_children(current, [entry.find("agent_properties")])
            ordered(current, ["agent_id", "agent_properties", "agent_configuration"])
            stored["xml"] = to_xml(current)
            sub(results, "result", "success").set("code", "success")
        save_state()
        self.reply(200, to_xml(results))

    def discovered_devices(self, agent_id, req):
        stored = STATE["agents"].get(agent_id)
        if stored is None:
            return self.reply(404, error("not-found", "The agent is not registered."))
        stored["discovered"] = [to_xml(d) for d in req.findall("discovered_device")]
        save_state()
        self.reply(200, result_xml("success", "accepted"))

    def upload_log(self, agent_id, kind):
        stored = STATE["agents"].get(agent_id)
        if stored is None:
            return self.reply(404, error("not-found", "The agent is not registered."))
        files = self.record.get("files") or []
        if not files:
            return self.reply(400, error("bad-request", "No file in the request."))
        stored["logs"].append({"type": kind, "files": files})
        save_state()
        self.reply(200, result_xml("success", "uploaded"))

    def post_device(self, req, mode, client):
        device = req.find("device")
        device_id = device.findtext("device_id") if device is not None else None
        if not device_id:
            return self.reply(400, error("bad-request", "device_id is missing."))
        stored = STATE["devices"].get(device_id)
        if stored is None and mode == "update-only":
            return self.reply(404, error("not-found", "The device is not registered."))
        if stored is not None and stored["agent_id"] != client:
            return self.reply(200, device_result(device_id, "MANAGED", "not-allowed", "registered by another agent"))
        if stored is None:
            new = ET.Element("device")
            sub(new, "device_id", device_id)
            conf = sub(new, "device_configuration")
            sub(conf, "state", "MANAGED")
            group = sub(conf, "group_information")
            sub(group, "group_name", agent_group(client))
            # the group's counter and consumable reporting, as the server gives it to a new device
            counters = sub(conf, "counter_submission")
            sub(counters, "polling_interval", 24)
            sub(counters, "upload_url", "%s/api/devices/%s/counters" % (self.base_url(), device_id))
            sub(counters, "upload_url_consumable", "%s/api/devices/%s/consumable" % (self.base_url(), device_id))
            sub(counters, "reporting_time", ARGS.reporting_time)
            stored = {"agent_id": client, "xml": to_xml(new), "posted": {}}
            STATE["devices"][device_id] = stored
        current = parse_xml(stored["xml"])
        for part in ("device_properties", "device_configuration"):
            posted = device.find(part)
            if posted is None:
                continue
            if current.find(part) is None:
                current.append(ET.Element(part))
            merge_children(current.find(part), list(posted))
        ordered(current, ["device_id", "device_properties", "device_configuration"])
        stored["xml"] = to_xml(current)
        save_state()
        state = current.findtext("device_configuration/state") or "MANAGED"
        self.reply(200, device_result(device_id, state, "success", "updated" if mode == "update-only" else "registered"))

    def get_device(self, device_id):
        stored = STATE["devices"].get(device_id)
        if stored is None:
            return self.reply(404, error("not-found", "The device is not registered."))
        root = ET.Element("response")
        root.append(parse_xml(stored["xml"]))
        self.reply(200, to_xml(root))

    def agent_devices(self, query):
        state = (query.get("state") or "managed").upper()
        count = max(int(query.get("count") or 1000), 1)
        page = max(int(query.get("page") or 1), 1)
        found = [d for d in STATE["devices"].values() if d["agent_id"] == query.get("agent_id")
                 and (parse_xml(d["xml"]).findtext("device_configuration/state") or "MANAGED") == state]
        root = ET.Element("response")
        result = sub(root, "page-result")
        sub(result, "code", "success")
        sub(result, "page-no", page)
        sub(result, "page-size", count)
        sub(result, "total-records", len(found))
        listing = sub(root, "device-list")
        for d in found[(page - 1) * count:page * count]:
            listing.append(parse_xml(d["xml"]))
        self.reply(200, to_xml(root))

    def device_config(self, req):
        root = ET.Element("response")
        for update in req.findall("device_config_update"):
            for device in update.findall("device"):
                device_id = device.findtext("device_id")
                stored = STATE["devices"].get(device_id)
                if stored is None:
                    root.append(parse_xml(device_result(device_id, "MANAGED", "not-found", "not registered")).find("device_res"))
                    continue
                current = parse_xml(stored["xml"])
                posted = device.find("device_configuration")
                if current.find("device_configuration") is None:
                    current.append(ET.Element("device_configuration"))
                merge_children(current.find("device_configuration"), list(posted) if posted is not None else [])
                stored["xml"] = to_xml(current)
                state = current.findtext("device_configuration/state") or "MANAGED"
                root.append(parse_xml(device_result(device_id, state, "success", "updated")).find("device_res"))
        save_state()
        self.reply(200, to_xml(root))

    def device_data(self, device_id, kind, text):
        stored = STATE["devices"].get(device_id)
        if stored is None:
            return self.reply(404, error("not-found", "The device is not registered."))
        stored["posted"][kind] = text
        save_state()
        self.reply(200, result_xml("success", "accepted"))

    def packages(self, package_type):
        found = [(pid, p) for pid, p in STATE["packages"].items() if p["type"].lower() == package_type.lower()]
        found.sort(key=lambda x: x[1]["upload_time"], reverse=True)
        root = ET.Element("response")
        result = sub(root, "page-result")
        sub(result, "code", "success")
        sub(result, "page-no", 1)
        sub(result, "page-size", max(len(found), 1))
        sub(result, "total-records", len(found))
        listing = sub(root, "package-list")
        for pid, p in found:
            info = sub(listing, "package_info")
            sub(info, "package_id", pid)
            sub(info, "package_type", p["type"].upper())
            sub(info, "package_version", p["version"])
            sub(info, "upload_time", p["upload_time"])
            sub(info, "size", p["size"])
            sub(info, "url", "%s/api/packages/%s/file" % (self.base_url(), pid))
            day = time.gmtime(p["upload_time"] / 1000)
            date = sub(info, "create_date")
            sub(date, "year", day.tm_year)
            sub(date, "month", day.tm_mon)
            sub(date, "day", day.tm_mday)
        self.reply(200, to_xml(root))

    def package_file(self, pid):
        p = STATE["packages"].get(pid)
        if p is None:
            return self.reply(404, error("not-found", "No such package."))
        with open(p["path"], "rb") as f:
            self.reply(200, f.read(), "application/octet-stream")

    def reserved_tasks(self, agent_id):
        # the agent's waiting tasks: those with a device that has no final status (COMPLETED or FAILED) yet
        root = ET.Element("response")
        for task in STATE["tasks"].values():
            xml = parse_xml(task["xml"])
            done = {p.findtext("device_id") for p in xml.findall("progress") if p.findtext("status") in ("COMPLETED", "FAILED")}
            if task["agent_id"] == agent_id and not {d.text for d in xml.findall("request/device_id")} <= done:
                root.append(xml)
        self.reply(200, to_xml(root))

    def reserved_task_progress(self, task_id, req):
        task = STATE["tasks"].get(task_id)
        if task is None:
            return self.reply(404, error("not-found", "No such reserved task."))
        current = parse_xml(task["xml"])
        for progress in req.findall("reserved_task/progress"):
            for old in [p for p in current.findall("progress") if p.findtext("device_id") == progress.findtext("device_id")]:
                current.remove(old)
            current.append(progress)
        task["xml"] = to_xml(current)
        save_state()
        self.reply(200, result_xml("success", "updated"))

    # ---- test side: read back what was received, add what an administrator would --------------
    def stub_route(self, method, path, query, text):
        if path == "/_stub/received" and method == "GET":
            items = [r for r in RECEIVED if r["path"].startswith(query.get("path", ""))
                     and r["method"] == query.get("method", r["method"])]
            return self.reply(200, json.dumps(items), "application/json")
        if path == "/_stub/received" and method == "DELETE":
            RECEIVED.clear()
            return self.reply(200, "[]", "application/json")
        if path == "/_stub/state" and method == "GET":
            return self.reply(200, json.dumps({k: v for k, v in STATE.items() if k not in ("access", "refresh")}),
                              "application/json")
        m = re.fullmatch(r"/_stub/reservedtask/([^/]+)", path)
        if m and method == "POST":
            ids = []
            for task in ([parse_xml(text)] if parse_xml(text).tag == "reserved_task" else parse_xml(text).findall("reserved_task")):
                if not task.findtext("task_id"):
                    task.insert(0, ET.Element("task_id"))
                    task[0].text = "rt-%d" % next(SEQ)
                STATE["tasks"][task.findtext("task_id")] = {"agent_id": m.group(1), "xml": to_xml(task)}
                ids.append(task.findtext("task_id"))
            save_state()
            return self.reply(200, json.dumps(ids), "application/json")
        if path == "/_stub/packages" and method == "POST":
            pid = add_package(query["type"], query["version"], query["path"])
            return self.reply(200, json.dumps(pid), "application/json")
        if path == "/_stub/packages" and method == "DELETE":
            for pid in [k for k, p in STATE["packages"].items() if p["type"] == query.get("type", p["type"])]:
                del STATE["packages"][pid]
            save_state()
            return self.reply(200, "[]", "application/json")
        self.reply(404, error("not-found", "No such stub route."))


def agent_group(agent_id):
    stored = STATE["agents"].get(agent_id)
    if stored is None:
        return ARGS.group_name
    return parse_xml(stored["xml"]).findtext("agent_configuration/group_information/group_name") or ARGS.group_name


def result_xml(code, text):
    root = ET.Element("response")
    sub(root, "result", text).set("code", code)
    return to_xml(root)


def device_result(device_id, state, code, text):
    root = ET.Element("response")
    res = sub(root, "device_res")
    sub(res, "device_id", device_id)
    sub(res, "state", state)
    sub(res, "result", text).set("code", code)
    return to_xml(root)


def describe_body(ctype, raw):
    # What a test reads back: text bodies as sent, uploaded files by name, size and zip entries.
    if not raw:
        return {"body": ""}
    if ctype.lower().startswith("multipart/"):
        msg = email.parser.BytesParser().parsebytes(b"Content-Type: " + ctype.encode() + b"\r\n\r\n" + raw)
        files = []
        for part in msg.get_payload() if msg.is_multipart() else []:
            data = part.get_payload(decode=True) or b""
            entry = {"field": part.get_param("name", header="content-disposition"),
                     "filename": part.get_filename(), "content_type": part.get_content_type(),
                     "size": len(data), "sha256": hashlib.sha256(data).hexdigest()}
            try:
                entry["zip_entries"] = zipfile.ZipFile(io.BytesIO(data)).namelist()
            except zipfile.BadZipFile:
                pass
            files.append(entry)
        return {"body": "", "files": files}
    try:
        return {"body": raw.decode("utf-8")}
    except UnicodeDecodeError:
        return {"body_base64": base64.b64encode(raw).decode()}


def add_package(package_type, version, path):
    pid = "pkg-%d" % next(SEQ)
    STATE["packages"][pid] = {"type": package_type, "version": version, "path": os.path.abspath(path),
                              "size": os.path.getsize(path), "upload_time": int(time.time() * 1000) + len(STATE["packages"])}
    save_state()
    return pid


def main():
    global ARGS
    ap = argparse.ArgumentParser(description="DORDALIX stand-in (loopback only)")
    ap.add_argument("--host", default="127.0.0.1", help="listen address; must be in 127.0.0.0/8")
    ap.add_argument("--port", type=int, default=18081)
    ap.add_argument("--pin", help="PIN code of the gateway configuration (setup by PIN)")
    ap.add_argument("--access-code", default="", help="access code of the group (grant 'code')")
    ap.add_argument("--user", help="user name for grant 'password'")
    ap.add_argument("--password", help="password for grant 'password'")
    ap.add_argument("--group-name", default="Default")
    ap.add_argument("--description", default="")
    ap.add_argument("--discovery-interval", type=int, default=24)
    ap.add_argument("--reporting-time", default="00:00", help="HH:mm of the log submissions")
    ap.add_argument("--task-execution", default="OFF", choices=["ON", "OFF"],
                    help="agent setting task_execution: ON lets the gateway pull and run reserved tasks")
    ap.add_argument("--token-ttl", type=int, default=3600, help="access token lifetime, seconds")
    ap.add_argument("--package", action="append", default=[], metavar="TYPE:VERSION:FILE",
                    help="serve FILE as a package, e.g. netgateway_agent:1.2.3.4:/tmp/gw.7z (repeatable)")
    ap.add_argument("--state", help="JSON file keeping tokens, agents, devices and tasks across restarts")
    ARGS = ap.parse_args()
    if not ARGS.host.startswith("127."):
        ap.error("the stand-in listens on 127.0.0.0/8 only")
    if ARGS.state:
        try:
            with open(ARGS.state) as f:
                STATE.update(json.load(f))
        except FileNotFoundError:
            pass
    for spec in ARGS.package:
        package_type, version, path = spec.split(":", 2)
        add_package(package_type, version, path)
    server = ThreadingHTTPServer((ARGS.host, ARGS.port), Handler)
    print("DORDALIX stand-in on http://%s:%d" % server.server_address, flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
