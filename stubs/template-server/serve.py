#!/usr/bin/env python3
"""Stand-in for the web server that hands out the article template for File > New.

Serves on 127.0.0.1, at any path, a zip that holds template.html from this folder.
Usage: python3 serve.py [port]   (port 8765 by default)
"""
import http.server
import io
import os
import sys
import zipfile

HERE = os.path.dirname(os.path.abspath(__file__))


class Handler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        buffer = io.BytesIO()
        with zipfile.ZipFile(buffer, "w", zipfile.ZIP_DEFLATED) as archive:
            archive.write(os.path.join(HERE, "template.html"), "template.html")
        body = buffer.getvalue()
        self.send_response(200)
        self.send_header("Content-Type", "application/zip")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8765
    http.server.HTTPServer(("127.0.0.1", port), Handler).serve_forever()
