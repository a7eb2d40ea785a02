#!/bin/sh
# Printer stand-ins (not the printers' code): installs Debian's snmpd (once) and starts two snmpd
# instances that answer as printers, on udp:127.0.0.11:161 (printer1) and udp:127.0.0.12:161 (printer2),
# community "public" or SNMP v3 user "syrevo" (see printerN.conf). Values are served from copies of
# printer1.values / printer2.values in the run folder ($SYREVO_PRINTERS_DIR, default /tmp/syrevo-printers):
# edit a copy and the next request sees it. SETs of prtGeneralReset.1 are logged in printerN.sets there.
# Run as root (CI: before the tests). Running it again restarts the stand-ins with fresh values.
set -e
DIR=$(cd "$(dirname "$0")" && pwd)
RUN=${SYREVO_PRINTERS_DIR:-/tmp/syrevo-printers}
if [ ! -x /usr/sbin/snmpd ] || ! command -v snmpget >/dev/null 2>&1; then
  DEBIAN_FRONTEND=noninteractive apt-get install -y -q snmpd snmp >/dev/null || {
    apt-get update -q >/dev/null && DEBIAN_FRONTEND=noninteractive apt-get install -y -q snmpd snmp >/dev/null; }
fi
mkdir -p "$RUN"
for n in 1 2; do
  if [ -f "$RUN/printer$n.pid" ]; then kill "$(cat "$RUN/printer$n.pid")" 2>/dev/null || true; rm -f "$RUN/printer$n.pid"; sleep 0.5; fi
  cp "$DIR/printer$n.values" "$RUN/printer$n.values"; rm -f "$RUN/printer$n.sets"
  sed -e "s#@DIR@#$DIR#g" -e "s#@RUN@#$RUN#g" "$DIR/printer$n.conf" > "$RUN/printer$n.conf"
  # -C: only this file; -I: only the system group, SNMP counters, access control, pass and v3 users (no host tables)
  MIBDIRS=/nonexistent MIBS= /usr/sbin/snmpd -C -c "$RUN/printer$n.conf" -p "$RUN/printer$n.pid" \
    -Lf "$RUN/printer$n.log" -I system_mib,snmp_mib,vacm_vars,vacm_conf,pass_persist,usmConf
done
sleep 1
for n in 1 2; do
  snmpget -v2c -c public -r 2 -t 2 -Oqv "127.0.0.1$n" .1.3.6.1.2.1.43.5.1.1.17.1 >/dev/null \
    || { echo "printer$n stand-in does not answer, see $RUN/printer$n.log" >&2; exit 1; }
done
# registration side of the same printers (web login + SOAP services, device_services.py): restarted with fresh state
if [ -f "$RUN/device_services.pid" ]; then kill "$(cat "$RUN/device_services.pid")" 2>/dev/null || true; sleep 0.5; fi
python3 "$DIR/device_services.py" > "$RUN/device_services.log" 2>&1 & echo $! > "$RUN/device_services.pid"
sleep 1
echo "printer stand-ins up on udp:127.0.0.11:161 and udp:127.0.0.12:161 (values in $RUN)"
