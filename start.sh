#!/bin/bash
# Starts the site at http://127.0.0.1:8080/ with the SQL Server stand-in.
cd "$(dirname "$0")"
python3 stubs/sqlserver.py &
fastcgi-mono-server4 /applications=/:$PWD/src /socket=tcp:127.0.0.1:9000 &
exec nginx -p $PWD/ -c nginx.conf -g 'daemon off;'
