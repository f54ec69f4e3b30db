#!/usr/bin/env python3
# Stand-in for the "Rotinas" service, a separate program of the system that the site reaches
# through Fluent.ProcessCommunication (stubs/Rotinas/ProcessCommunication.cs) and that calls the
# site back at POST /INFRA/Operacoes/Execute.
# Usage: python3 stubs/Rotinas/rotinas.py <canal>
#   canal = lower(appSettings Cliente) + lower(appSettings NomeCliente) + "NG"
# Listens on $TMPDIR (or /tmp)/<canal>.sock. For each connection: reads one JSON line, answers
# "true\n", then posts the received parameters as form fields to their "Url" (only to this
# machine: 127.0.0.1 / localhost / ::1). One log line per call. SIGTERM/SIGINT stop it and
# remove the socket file.
import json
import os
import signal
import socket
import sys
import tempfile
import threading
import urllib.error
import urllib.parse
import urllib.request

LOCAL_HOSTS = {"127.0.0.1", "localhost", "::1"}


def log(msg):
    print("rotinas: " + msg, flush=True)


def form_fields(value, prefix="", out=None):
    """Flattens the JSON into the field names MVC's DefaultModelBinder reads (a.b, a[0])."""
    out = [] if out is None else out
    if isinstance(value, dict):
        for k, v in value.items():
            form_fields(v, f"{prefix}.{k}" if prefix else k, out)
    elif isinstance(value, list):
        for i, v in enumerate(value):
            form_fields(v, f"{prefix}[{i}]", out)
    elif value is None:
        pass
    elif isinstance(value, bool):
        out.append((prefix, "true" if value else "false"))
    else:
        out.append((prefix, str(value)))
    return out


def callback(params):
    url = params.get("Url") or ""
    desc = f"TipoDeOperacao={params.get('TipoDeOperacao')} IdDoConteudo={params.get('IdDoConteudo')}"
    parts = urllib.parse.urlsplit(url)
    if parts.scheme not in ("http", "https") or parts.hostname not in LOCAL_HOSTS:
        log(f"answered true; {desc}; no callback (Url {url!r} is not on this machine)")
        return
    body = urllib.parse.urlencode(form_fields(params)).encode()
    req = urllib.request.Request(url, data=body, method="POST",
                                 headers={"Content-Type": "application/x-www-form-urlencoded"})
    try:
        with urllib.request.urlopen(req, timeout=300) as resp:
            status = resp.status
    except urllib.error.HTTPError as e:
        status = e.code
    except Exception as e:  # connection refused, timeout...
        status = f"failed ({e})"
    log(f"answered true; {desc}; POST {url} -> {status}")


def handle(conn):
    with conn:
        conn.settimeout(30)
        data = b""
        try:
            while b"\n" not in data:
                chunk = conn.recv(65536)
                if not chunk:
                    break
                data += chunk
        except OSError as e:
            log(f"read failed: {e}")
            return
        line = data.split(b"\n", 1)[0]
        try:
            params = json.loads(line.decode("utf-8-sig"))
        except ValueError:
            log(f"not JSON, no answer: {line[:200]!r}")
            return
        try:
            conn.sendall(b"true\n")
        except OSError as e:
            log(f"answer failed: {e}")
            return
    if isinstance(params, dict):
        callback(params)
    else:
        log(f"answered true; parameters {params!r} carry no Url, no callback")


def main():
    if len(sys.argv) != 2 or not sys.argv[1]:
        sys.exit("usage: rotinas.py <canal>")
    canal = sys.argv[1]
    path = os.path.join(tempfile.gettempdir(), canal + ".sock")

    if os.path.exists(path):
        probe = socket.socket(socket.AF_UNIX, socket.SOCK_STREAM)
        try:
            probe.connect(path)
            sys.exit(f"rotinas: {path} already has a listener")
        except OSError:
            os.unlink(path)  # stale file from an earlier run
        finally:
            probe.close()

    server = socket.socket(socket.AF_UNIX, socket.SOCK_STREAM)
    server.bind(path)
    server.listen(16)
    server.settimeout(0.5)
    stopping = threading.Event()

    def stop(signum, frame):
        stopping.set()

    signal.signal(signal.SIGTERM, stop)
    signal.signal(signal.SIGINT, stop)
    log(f"listening on {path} (channel {canal}), pid {os.getpid()}")
    try:
        while not stopping.is_set():
            try:
                conn, _ = server.accept()
            except socket.timeout:
                continue
            except InterruptedError:
                continue
            conn.setblocking(True)
            threading.Thread(target=handle, args=(conn,), daemon=True).start()
    finally:
        server.close()
        try:
            os.unlink(path)
        except FileNotFoundError:
            pass
        log("stopped")


if __name__ == "__main__":
    main()
