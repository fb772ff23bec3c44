#!/usr/bin/env bash
# Installs and starts, where missing or stopped, the local servers that tries and tests of the
# sources and actions talk to, all on loopback. Run as root; running it again changes nothing.
#   MariaDB      127.0.0.1:3306, database emailparser_test, user emailparser, password emailparser
#   ODBC         DSN emailparser_test (unixODBC, MariaDB's driver) on that database
#   Dovecot      IMAP 127.0.0.1:143 and POP3 127.0.0.1:110, plain login, no TLS,
#                user emailparser, password emailparser, Maildir /var/mail/emailparser/emailparser/Maildir
#   PowerShell 7 pwsh in ~/.dotnet/tools, for the powershell.exe stand-in in stubs/powershell
set -euo pipefail
export PATH="$PATH:/usr/sbin:/sbin"

missing=()
for pair in mariadbd:mariadb-server mariadb:mariadb-client isql:unixodbc dovecot:dovecot-core; do
  command -v "${pair%%:*}" >/dev/null 2>&1 || missing+=("${pair#*:}")
done
[ -e /usr/lib/dovecot/imap ] || missing+=(dovecot-imapd)
[ -e /usr/lib/dovecot/pop3 ] || missing+=(dovecot-pop3d)
ls /usr/lib/*/odbc/libmaodbc.so >/dev/null 2>&1 || missing+=(odbc-mariadb)
if [ ${#missing[@]} -gt 0 ]; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y "${missing[@]}"
fi

# MariaDB, loopback only.
printf '[mysqld]\nbind-address = 127.0.0.1\nport = 3306\n' > /etc/mysql/mariadb.conf.d/60-emailparser.cnf
if ! mariadb-admin ping >/dev/null 2>&1; then
  /etc/init.d/mariadb start >/dev/null
fi
mariadb <<'SQL'
CREATE DATABASE IF NOT EXISTS emailparser_test;
CREATE USER IF NOT EXISTS 'emailparser'@'localhost' IDENTIFIED BY 'emailparser';
CREATE USER IF NOT EXISTS 'emailparser'@'127.0.0.1' IDENTIFIED BY 'emailparser';
GRANT ALL PRIVILEGES ON emailparser_test.* TO 'emailparser'@'localhost';
GRANT ALL PRIVILEGES ON emailparser_test.* TO 'emailparser'@'127.0.0.1';
SQL

# The ODBC data source.
if ! grep -q '^\[emailparser_test\]' /etc/odbc.ini 2>/dev/null; then
  cat >> /etc/odbc.ini <<'INI'
[emailparser_test]
Description = test database of the sources and actions
Driver = MariaDB Unicode
Server = 127.0.0.1
Port = 3306
Database = emailparser_test
User = emailparser
Password = emailparser
INI
fi

# Dovecot with a configuration of its own, beside the system's.
cat > /etc/dovecot/emailparser.conf <<'CONF'
protocols = imap pop3
listen = 127.0.0.1
base_dir = /run/dovecot-emailparser/
state_dir = /var/lib/dovecot-emailparser/
log_path = /var/log/dovecot-emailparser.log
ssl = no
disable_plaintext_auth = no
auth_mechanisms = plain login
mail_location = maildir:~/Maildir
first_valid_uid = 8
passdb {
  driver = passwd-file
  args = scheme=PLAIN username_format=%u /etc/dovecot/emailparser.passwd
}
userdb {
  driver = static
  args = uid=mail gid=mail home=/var/mail/emailparser/%u
}
CONF
echo 'emailparser:{PLAIN}emailparser' > /etc/dovecot/emailparser.passwd
chmod 640 /etc/dovecot/emailparser.passwd
chgrp dovecot /etc/dovecot/emailparser.passwd
mkdir -p /var/mail/emailparser/emailparser/Maildir/{cur,new,tmp}
chown -R mail:mail /var/mail/emailparser
if ! kill -0 "$(cat /run/dovecot-emailparser/master.pid 2>/dev/null)" 2>/dev/null; then
  dovecot -c /etc/dovecot/emailparser.conf </dev/null >/dev/null 2>>/var/log/dovecot-emailparser.log
fi

# PowerShell 7.
if ! command -v pwsh >/dev/null 2>&1 && [ ! -x "$HOME/.dotnet/tools/pwsh" ]; then
  dotnet tool install --global PowerShell --version 7.6.10
fi
