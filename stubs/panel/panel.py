#!/usr/bin/python3
"""Stand-in for a display panel (a device), used by the tests and for trying the
program without a real panel.

It runs, on one loopback address, the two services the program talks to:
  * an FTP server (pyftpdlib) serving --ftp-dir for --user/--password, and
  * the telnet control port (10008) that asks "Login:" / "Password:", answers
    "OK" (or "ERR" and hangs up), then answers one reply line per command.

Written only from the program's callers (MinimalisticTelnet/telnetConnection.cs,
Control/SignageModels/*.cs, Control/SignageFtpClient.cs, Model/Deliver.cs):
  * every line is CRLF terminated, the server never echoes;
  * a command is 4 letters + parameter: "POWR????" reads a value, "POWR0001",
    "INPS  11", "ATPL   1", "DATE2403051407" set one and get "OK" / "ERR";
  * "BYE" / "QUIT" get "OK" and the connection is closed.
Example:
  python3 stubs/panel/panel.py --host 127.0.0.2 --ftp-port 2221 --ftp-dir /tmp/p2 \
      --user admin --password pass --model PN-B401 --firmware 1.02.03.40
Prints "ready" on stdout once both servers listen; stops on SIGTERM / SIGINT.
"""
import argparse
import datetime
import logging
import os
import signal
import socketserver
import sys
import threading
import time

try:
    from pyftpdlib.authorizers import DummyAuthorizer
except ImportError:
    # A python3 (e.g. pyenv's) that does not see Debian's python3-pyftpdlib: rerun this script
    # with the system python in the same process, so the pid a test holds stays valid.
    if sys.executable != "/usr/bin/python3" and os.path.exists("/usr/bin/python3"):
        os.execv("/usr/bin/python3", ["/usr/bin/python3", os.path.abspath(__file__)] + sys.argv[1:])
    raise
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer

WAIT_GAP = 0.5  # seconds after each WAIT line, so the client reads it on its own (it polls every 100 ms)

# Values the client reads, with their start values (--set KEY=VALUE changes them).
DEFAULTS = {
    "POWR": "1",  # power: 0 standby, 1 on (Base.PowerState*)
    "INPS": "1",  # input: 1 DVI, 2 D-Sub, ... 9 HDMI(AV), 10 HDMI(PC), 11 USB
    "ATPL": "0",  # autoplay mode (Woods.SetAutoplayMode)
    "FCHE": "1",  # FTP: 1 on; 0/2 off; Topaz also knows "UNSELECTED"
    "FCON": "0",  # media type: 0 USB, 1 SD, 2 internal (Topaz only)
    "AMDT": "0",  # NTP: 0 off (clock may be set), 1 on
    "MPFG": "1",  # media player running
    "MPGP": "9",  # play type: 0 none, 1-7 schedule, 8 other, 9 auto media
    "AFAP": "1",  # foreground application: 1 media player
    "MPLK": "0",  # media player locked (MPLK0001 locks, MPUL0001 unlocks)
    "MPPL": "1",  # media player playing (MPPL0001 starts, MPST0001 stops)
    "MPRS": "0",  # number of media player resets (MPRS   1)
}
# Allowed values of set commands; None = any whole number.
SETTABLE = {"POWR": {0, 1}, "INPS": None, "ATPL": {0, 1}, "FCHE": {0, 1, 2}, "FCON": {0, 1, 2},
            "AMDT": {0, 1}, "MPGP": set(range(10)), "MPLK": {1}, "MPUL": {1}, "MPPL": {1},
            "MPST": {1}, "MPRS": {1}}

log = logging.getLogger("panel")


class Panel:
    """The device state, shared by all telnet sessions."""

    def __init__(self, args):
        self.args = args
        self.lock = threading.Lock()
        self.sessions = 0
        self.state = dict(DEFAULTS, INF1=args.model, FMVR=args.firmware,
                          DATE=datetime.datetime.now().strftime("%y%m%d%H%M"))
        for item in args.set:
            key, _, value = item.partition("=")
            self.state[key.upper()] = value

    def answer(self, line):
        """Reply (without CRLF) to one command line, changing the state for set commands."""
        name, param = line[:4].upper(), line[4:]
        with self.lock:
            if param.strip("?") == "" and name in self.state:  # query: "POWR????", bare "AFAP"
                return self.state[name]
            if name == "DATE":  # DATEyyMMddHHmm
                try:
                    datetime.datetime.strptime(param, "%y%m%d%H%M")
                except ValueError:
                    return "ERR"
                if len(param) != 10:
                    return "ERR"
                self.state["DATE"] = param
                return "OK"
            if name not in SETTABLE or not param.strip().isdigit():
                return "ERR"
            value = int(param) % 100 if name == "POWR" else int(param)  # POWR0101 = forced on
            if SETTABLE[name] is not None and value not in SETTABLE[name]:
                return "ERR"
            if name == "MPUL":
                self.state["MPLK"] = "0"
            elif name == "MPST":
                self.state["MPPL"] = "0"
            elif name == "MPRS":
                self.state["MPRS"] = str(int(self.state["MPRS"]) + 1)
                self.state["MPPL"] = "1"
            else:
                self.state[name] = str(value)
            return "OK"


class TelnetHandler(socketserver.StreamRequestHandler):
    def send(self, text):
        self.wfile.write(text.encode("ascii", "replace"))
        self.wfile.flush()

    def readline(self):
        raw = self.rfile.readline()
        if not raw:
            raise EOFError
        return raw.decode("ascii", "replace").rstrip("\r\n")

    def handle(self):
        panel = self.server.panel
        args = panel.args
        with panel.lock:
            busy = args.one_session and panel.sessions > 0
            panel.sessions += 0 if busy else 1
        if busy:  # telnetConnection.GetTelnetReturn stops on a prompt ending in "same time!"
            log.info("telnet %s refused: another session", self.client_address)
            self.send("Another user is logged in at the same time!\r\n")
            return
        try:
            self.session(panel, args)
        except (EOFError, OSError):
            pass
        finally:
            with panel.lock:
                panel.sessions -= 1
            log.info("telnet %s closed", self.client_address)

    def session(self, panel, args):
        self.send("Login:")
        user = self.readline()
        self.send("Password:")
        password = self.readline()
        if (user, password) != (args.telnet_user, args.telnet_password):
            log.info("telnet %s login refused for %r", self.client_address, user)
            self.send("ERR\r\n")
            return
        self.send("OK\r\n")
        log.info("telnet %s logged in as %r", self.client_address, user)
        while True:
            line = self.readline()
            if not line.strip():
                continue
            for _ in range(args.wait):
                self.send("WAIT\r\n")
                time.sleep(WAIT_GAP)
            if line.strip().upper() in ("BYE", "QUIT"):
                log.info("telnet %s: %r -> 'OK' (closing)", self.client_address, line)
                self.send("OK\r\n")
                return
            reply = panel.answer(line)
            log.info("telnet %s: %r -> %r", self.client_address, line, reply)
            self.send(reply + "\r\n")


class TelnetServer(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True


def main():
    p = argparse.ArgumentParser(description="Stand-in display panel (FTP + telnet control port).")
    p.add_argument("--host", default="127.0.0.2", help="loopback address to listen on (127.0.0.2, .3, ...)")
    p.add_argument("--ftp-port", type=int, default=21,
                   help="FTP port (default 21: outside Topaz mode the program ignores the panel's FTP port)")
    p.add_argument("--ftp-dir", required=True, help="folder served as the FTP root (created if missing)")
    p.add_argument("--user", required=True, help="FTP user")
    p.add_argument("--password", required=True, help="FTP password, also the telnet password unless --telnet-password")
    p.add_argument("--telnet-user", default="", help="telnet login user (default: the empty user the program sends)")
    p.add_argument("--telnet-password", help="telnet login password (default: --password)")
    p.add_argument("--model", required=True, help="model name answered to INF1???? (e.g. PN-B401)")
    p.add_argument("--firmware", required=True, help="firmware answered to FMVR????")
    p.add_argument("--telnet-port", type=int, default=10008, help="telnet control port (the program uses 10008)")
    p.add_argument("--wait", type=int, default=0, metavar="N",
                   help="send N 'WAIT' lines (%.1fs apart) before each command reply" % WAIT_GAP)
    p.add_argument("--one-session", action="store_true",
                   help="refuse a second telnet session at the same time ('... same time!')")
    p.add_argument("--set", action="append", default=[], metavar="KEY=VALUE",
                   help="start value of a telnet value, e.g. FCHE=0, FCON=2, AMDT=1, MPFG=0 (repeatable)")
    p.add_argument("--verbose", action="store_true", help="log sessions and commands to stderr")
    args = p.parse_args()
    args.telnet_password = args.password if args.telnet_password is None else args.telnet_password

    logging.basicConfig(level=logging.INFO if args.verbose else logging.WARNING, stream=sys.stderr,
                        format="panel %(asctime)s %(name)s: %(message)s")
    os.makedirs(args.ftp_dir, exist_ok=True)

    authorizer = DummyAuthorizer()
    authorizer.add_user(args.user, args.password, os.path.abspath(args.ftp_dir), perm="elradfmwMT")
    handler = type("PanelFTPHandler", (FTPHandler,), {"authorizer": authorizer, "banner": "panel stand-in ready"})
    ftp = FTPServer((args.host, args.ftp_port), handler)

    telnet = TelnetServer((args.host, args.telnet_port), TelnetHandler)
    telnet.panel = Panel(args)
    threading.Thread(target=telnet.serve_forever, daemon=True).start()

    signal.signal(signal.SIGTERM, lambda *_: sys.exit(0))  # SystemExit ends ftp.serve_forever
    print("ready", flush=True)
    try:
        ftp.serve_forever(timeout=0.5, handle_exit=True)
    finally:
        telnet.shutdown()
        telnet.server_close()


if __name__ == "__main__":
    main()
