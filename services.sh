#!/usr/bin/env bash
# Installs what is missing (Debian packages, as root) and starts the stand-in hosts. Running it twice is harmless.
set -euo pipefail
cd "$(dirname "$0")"
packages="mono-complete mono-fastcgi-server4 nginx-light openssl"
missing=$(for p in $packages; do dpkg -s "$p" >/dev/null 2>&1 || echo "$p"; done)
if [ -n "$missing" ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq --no-install-recommends $missing
fi
