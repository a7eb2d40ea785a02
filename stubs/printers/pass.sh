#!/bin/sh
# Printer stand-in (not the printer's code): snmpd "pass_persist" helper. snmpd runs it as
#   pass.sh <values file> <subtree>
# and writes PING / get / getnext / set requests to it; it answers each GET or GET-NEXT from the values file,
# one "OID TYPE VALUE" a line, read anew at every request, so a test changes a counter or a toner level
# by editing that file (no restart; plain "pass" would cache answers for 30 s).
# The one writable object is prtGeneralReset.1 (integer 3..6): a SET of it is appended as "OID TYPE VALUE" to the
# .sets file beside the values file (printerN.sets) and leaves the values file as it is (GET still gives 3).
file="$1"; tree="$2"; sets="${1%.values}.sets"
answer() {
awk -v op="$1" -v req="$2" -v tree="$tree" '
function cmp(a, b,   x, y, n, m, i) {
  n = split(substr(a, 2), x, "."); m = split(substr(b, 2), y, ".")
  for (i = 1; i <= n && i <= m; i++) { if (x[i] + 0 < y[i] + 0) return -1; if (x[i] + 0 > y[i] + 0) return 1 }
  return (n < m) ? -1 : (n > m)
}
/^[ \t]*(#|$)/ { next }
{
  oid = $1; if (substr(oid, 1, 1) != ".") oid = "." oid
  if (index(oid ".", tree ".") != 1) next
  val = $0; sub(/^[ \t]*[^ \t]+[ \t]+[^ \t]+[ \t]*/, "", val)
  if (op == "-g") { if (cmp(oid, req) == 0) { best = oid; bt = $2; bv = val } }
  else if (cmp(oid, req) > 0 && (best == "" || cmp(oid, best) < 0)) { best = oid; bt = $2; bv = val }
}
END { if (best != "") { print best; print bt; print bv } else print "NONE" }' "$file"
}
while read -r cmd; do
  case "$cmd" in
    PING) echo PONG ;;
    get) read -r req; answer -g "$req" ;;
    getnext) read -r req; answer -n "$req" ;;
    set) read -r req; read -r val
      if [ "$req" != .1.3.6.1.2.1.43.5.1.1.3.1 ]; then echo not-writable
      elif [ "${val%% *}" != integer ]; then echo wrong-type
      elif ! [ "${val#* }" -ge 3 -a "${val#* }" -le 6 ] 2>/dev/null; then echo wrong-value
      else echo "$req $val" >> "$sets"; echo DONE; fi ;;
    *) exit 0 ;;
  esac
done
