#!/bin/bash
# Installs Debian's Firebird 3 server and sets it up as the gateway expects:
# SYSDBA/masterkey (FirebirdDatabaseManager's defaults), the data directory
# /var/lib/firebird/2.5/data that it opens on Linux, and a listener on 127.0.0.1:3050 only.
# Run as root; safe to run again.
set -e
PW=masterkey
CONF=/etc/firebird/3.0/firebird.conf
SEC=/var/lib/firebird/3.0/system/security3.fdb

if ! dpkg -s firebird3.0-server >/dev/null 2>&1; then
    echo "firebird3.0-server shared/firebird/sysdba_password/first_install password $PW" | debconf-set-selections
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq firebird3.0-server firebird3.0-utils >/dev/null
fi

# listen on loopback only
sed -i 's/^#\? *RemoteBindAddress *=.*/RemoteBindAddress = 127.0.0.1/' "$CONF"
grep -q '^RemoteBindAddress = 127.0.0.1' "$CONF" || echo 'RemoteBindAddress = 127.0.0.1' >> "$CONF"

# the directory FirebirdDatabaseManager keeps gwdb.fdb in on Linux
mkdir -p /var/lib/firebird/2.5/data
chown firebird:firebird /var/lib/firebird/2.5/data

# SYSDBA password the code expects (set through the security database, also when installed before)
/etc/init.d/firebird3.0 stop >/dev/null 2>&1 || true
echo "CREATE OR ALTER USER SYSDBA PASSWORD '$PW' USING PLUGIN Srp;" | isql-fb -q -user SYSDBA "$SEC"
chown firebird:firebird "$SEC"
printf 'ISC_USER=SYSDBA\nISC_PASSWORD="%s"\n' "$PW" > /etc/firebird/3.0/SYSDBA.password

/etc/init.d/firebird3.0 start
for i in 1 2 3 4 5 6 7 8 9 10; do
    (echo > /dev/tcp/127.0.0.1/3050) 2>/dev/null && break
    sleep 1
done
echo "Firebird 3 listening on 127.0.0.1:3050 (SYSDBA/$PW, data in /var/lib/firebird/2.5/data)"
