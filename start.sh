#!/usr/bin/env bash
# Starts the hosts (services.sh), builds, and serves the site with fastcgi-mono-server4 behind nginx over HTTPS.
set -euo pipefail
cd "$(dirname "$0")"
./services.sh
dotnet build BitLockerRecovery.slnx -nologo -v q -clp:ErrorsOnly
state=/var/tmp/bitlocker
[ -f $state/site.crt ] || openssl req -x509 -newkey rsa:2048 -nodes -days 365 -subj /CN=localhost \
  -keyout $state/site.key -out $state/site.crt 2>/dev/null
if ! pgrep -f fastcgi-mono-server4.exe >/dev/null; then
  rm -f $state/fcgi.sock
  (MONO_IOMAP=all fastcgi-mono-server4 /applications=/:$PWD/BitLockerRecoveryWeb/site /socket=unix /filename=$state/fcgi.sock \
     >$state/fastcgi.log 2>&1 &)
  for i in $(seq 30); do [ -S $state/fcgi.sock ] && break; sleep 1; done
  chmod 666 $state/fcgi.sock  # nginx's workers run as nobody
fi
ln -sfn $PWD/BitLockerRecoveryWeb/site $state/html
[ -f $state/nginx.pid ] && kill -0 "$(cat $state/nginx.pid)" 2>/dev/null ||
  nginx -p $state/ -e $state/nginx-error.log -c $PWD/stubs/nginx.conf
echo "The site: https://localhost:8443/ (sign in as localhost\\user1 or localhost\\admin1, password Passw0rd)"
