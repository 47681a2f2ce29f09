# Stand-in for the public clock server that NetworkTimer asks (these machines can't reach it):
# answers every GET with two characters, then the current time in milliseconds since the Unix
# epoch. Start: python3 stubs/clock_server.py PORT (0 takes a free port; the port is printed)
import sys
import time
from http.server import BaseHTTPRequestHandler, HTTPServer


class ClockHandler(BaseHTTPRequestHandler):
    def do_GET(self):
        body = ("0=%d" % int(time.time() * 1000)).encode()
        self.send_response(200)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


server = HTTPServer(("127.0.0.1", int(sys.argv[1])), ClockHandler)
print("clock server on port %d" % server.server_address[1], flush=True)
server.serve_forever()
