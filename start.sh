#!/usr/bin/env bash
# Builds the site, then serves it on http://127.0.0.1:8080/: aiosmtpd takes its mail,
# fastcgi-mono-server4 runs the site at / and the exchange-rate stand-in at /stubs, and nginx is
# in front. It stays in the foreground; Ctrl-C or SIGTERM stops everything it started.
set -euo pipefail
cd "$(dirname "$0")"
root=$PWD
run=$root/run
maildir=$run/maildir

dotnet build Zenrotro/Zenrotro.csproj
mkdir -p "$maildir"/cur "$maildir"/new "$maildir"/tmp "$run"/tmp

trap 'kill $(jobs -p) 2>/dev/null; wait' EXIT
trap 'exit 0' INT TERM
/usr/bin/aiosmtpd -n -l 127.0.0.1:8025 -c aiosmtpd.handlers.Mailbox "$maildir" &
(cd "$run" && exec fastcgi-mono-server4 /applications=/:"$root"/Zenrotro,/stubs:"$root"/stubs /socket=tcp:127.0.0.1:9000) &
nginx -p "$run"/ -c "$root"/host/nginx.conf &
echo "Site: http://127.0.0.1:8080/ - mail goes into the Maildir $maildir"
wait -n
