# Stand-in for the Amazon S3 service: moto's S3 server on this machine, at the address of
# src/App.config's S3ServiceURL. Debian's python3-flask-cors supplies flask_cors, which it imports.
import sys

sys.path.append("/usr/lib/python3/dist-packages")

from moto.server import main

main(["-H", "127.0.0.1", "-p", "4566"])
