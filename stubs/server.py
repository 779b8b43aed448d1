#!/usr/bin/env python3
"""Stand-in for the web services Obnolin talks to, reached as the program's HTTP proxy
(http_proxy=http://127.0.0.1:PORT), so every request arrives with its absolute URL:
  www.obnolin.example            the Obnolin site: feeds, images and releases from site/, POST /feedback
  obnolin.com                    the rating service, GET /api/rate?id=&issuer=&rating=
  www.wallpaper-service.example  the tracking service, POST /api/track (background_id=duration pairs)
  twitter.com                    POST /statuses/update.xml, Basic credentials required
Anything else is 404. Every request answered is kept as one line in LOGFILE:
METHOD URL STATUS and the query or body it carried.
Usage: server.py PORT LOGFILE"""
import os
import sys
from http.server import ThreadingHTTPServer, BaseHTTPRequestHandler
from urllib.parse import urlsplit, parse_qs
from xml.sax.saxutils import escape

SITE = os.path.join(os.path.dirname(os.path.abspath(__file__)), 'site')
LOG = sys.argv[2]


class Handler(BaseHTTPRequestHandler):
    def target(self):
        url = urlsplit(self.path)
        return (url.hostname or self.headers.get('Host', '').split(':')[0]), url.path, url.query

    def answer(self, code, body=b'', kept=''):
        # logged before the answer goes out, so the log holds every request a client saw answered
        with open(LOG, 'a') as log:
            log.write('%s %s %d %s\n' % (self.command, self.path, code, kept))
        self.send_response(code)
        if code == 401:
            self.send_header('WWW-Authenticate', 'Basic realm="Twitter API"')
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_GET(self):
        host, path, query = self.target()
        if host == 'obnolin.com' and path == '/api/rate' and query:
            return self.answer(200, b'OK', query)
        root = os.path.join(SITE, host)
        name = os.path.normpath(os.path.join(root, path.lstrip('/')))
        if name.startswith(root + os.sep) and os.path.isfile(name):
            with open(name, 'rb') as f:
                return self.answer(200, f.read())
        self.answer(404)

    def do_POST(self):
        host, path, _ = self.target()
        body = self.rfile.read(int(self.headers.get('Content-Length', 0))).decode('ascii', 'replace')
        if (host, path) in (('www.obnolin.example', '/feedback'), ('www.wallpaper-service.example', '/api/track')):
            return self.answer(200, b'OK', body)
        if (host, path) == ('twitter.com', '/statuses/update.xml'):
            if not self.headers.get('Authorization', '').startswith('Basic '):
                return self.answer(401)
            text = parse_qs(body).get('status', [''])[0]
            return self.answer(200, ('<status><text>%s</text></status>' % escape(text)).encode(), body)
        self.answer(404)

    def log_message(self, format, *args):
        pass


ThreadingHTTPServer(('127.0.0.1', int(sys.argv[1])), Handler).serve_forever()
