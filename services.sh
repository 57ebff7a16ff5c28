#!/usr/bin/env bash
# Installs what is missing (Debian packages, as root) and starts the stand-in hosts. Running it twice is harmless.
set -euo pipefail
cd "$(dirname "$0")"
packages="mono-complete mono-fastcgi-server4 nginx-light openssl mariadb-server slapd python3-aiosmtpd"
missing=$(for p in $packages; do dpkg -s "$p" >/dev/null 2>&1 || echo "$p"; done)
if [ -n "$missing" ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq --no-install-recommends $missing
fi

# SQL Server stand-in: MariaDB in sql_mode MSSQL on localhost:3306, its data in /var/tmp/bitlocker/db.
state=/var/tmp/bitlocker
mkdir -p $state
if [ ! -d $state/db ]; then
  mariadb-install-db --no-defaults --datadir=$state/db --user=root --auth-root-authentication-method=normal >/dev/null
fi
if ! mariadb-admin --no-defaults -uroot --socket=$state/mysqld.sock ping >/dev/null 2>&1; then
  (mariadbd --no-defaults --datadir=$state/db --socket=$state/mysqld.sock --bind-address=localhost --port=3306 \
     --user=root --sql-mode=MSSQL >$state/mariadb.log 2>&1 &)
  for i in $(seq 60); do mariadb-admin --no-defaults -uroot --socket=$state/mysqld.sock ping >/dev/null 2>&1 && break; sleep 1; done
fi
if ! mariadb --no-defaults -uroot --socket=$state/mysqld.sock -e 'USE BitDB' 2>/dev/null; then
  mariadb --no-defaults -uroot --socket=$state/mysqld.sock -e 'CREATE DATABASE BitDB'
  cat Microsoft.SOLVIREN.BitlockerRecovery.DL/sql/BitDBSQL.sql stubs/sample-records.sql | mariadb --no-defaults -uroot --socket=$state/mysqld.sock BitDB
fi

# Active Directory stand-in: slapd on localhost:389 with the schema and sample users of stubs/ldap.
if [ ! -d $state/ldap ]; then
  mkdir -p $state/ldap
  slapadd -f stubs/ldap/slapd.conf -l stubs/ldap/users.ldif
fi
[ -f $state/slapd.pid ] && kill -0 "$(cat $state/slapd.pid)" 2>/dev/null || slapd -f stubs/ldap/slapd.conf -h ldap://localhost/

# SMTP server stand-in: aiosmtpd on localhost:2525, each mail a file in the Maildir /var/tmp/bitlocker/mail.
if ! pgrep -f "aiosmtpd -n -l localhost:2525" >/dev/null; then
  (/usr/bin/python3 -m aiosmtpd -n -l localhost:2525 -c aiosmtpd.handlers.Mailbox $state/mail >$state/smtp.log 2>&1 &)
fi
