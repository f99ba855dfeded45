#!/bin/bash
# Sets up, builds and serves the web service on 127.0.0.1 at the port given (8080 when none is),
# in the foreground, until it is stopped.
set -e
cd "$(dirname "$0")"
PORT=${1:-8080}
FASTCGIPORT=$((PORT + 1))
bash setup.sh
dotnet build src/WellaTor.csproj
sed -e "s/FASTCGIPORT/$FASTCGIPORT/" -e "s/PORT/$PORT/" -e "s|WEBROOT|$PWD/src|" nginx.conf > /tmp/wellator-nginx.conf
trap 'kill $(jobs -p) 2> /dev/null' EXIT
nginx -c /tmp/wellator-nginx.conf &
fastcgi-mono-server4 /applications=/:$PWD/src/ /socket=tcp:127.0.0.1:$FASTCGIPORT &
wait -n
