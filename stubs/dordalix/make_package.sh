#!/bin/sh
# Stand-in side (not product code): builds an update package for the DORDALIX stand-in from the project's own
# build output. The package is a zip (7za extracts it whatever its name) holding
#   syrevo/conf/PackageManifest.json   manifest and replica version = VERSION; master version = MASTER_VERSION,
#                                      GW Manager and Recovery service versions = SERVICE_VERSION (both default 1.0.0.0,
#                                      those of conf/PackageManifest.json: a Replica update, which both the Update
#                                      program and the auto-update job install)
#   syrevo/libReplica/**               the files of BUILD_DIR (default: the Replica's build output)
# Usage: sh stubs/dordalix/make_package.sh OUT_FILE VERSION [BUILD_DIR]
# Serve it: dordalix_stub.py ... --package netgateway_agent:VERSION:OUT_FILE   (or POST /_stub/packages)
# Needs 7za (scripts/p7zip.sh).
set -e
OUT=$(realpath -m "$1"); VERSION=$2
BUILD_DIR=${3:-$(dirname "$0")/../../libReplica}
[ -n "$VERSION" ] && [ -d "$BUILD_DIR" ] || { echo "usage: $0 OUT_FILE VERSION [BUILD_DIR]" >&2; exit 2; }
STAGE=$(mktemp -d)
trap 'rm -rf "$STAGE"' EXIT
mkdir -p "$STAGE/syrevo/conf" "$STAGE/syrevo/libReplica"
cp -r "$BUILD_DIR"/. "$STAGE/syrevo/libReplica/"
S=${SERVICE_VERSION:-1.0.0.0}; M=${MASTER_VERSION:-1.0.0.0}
cat > "$STAGE/syrevo/conf/PackageManifest.json" <<JSON
{"manifestVersion":"$VERSION","masterVersion":"$M","replicaVersion":"$VERSION","gwManagerServiceVersion":"$S","recoveryServiceVersion":"$S","updateTimestamp":"$(date -u '+%Y-%m-%d %H:%M:%S')"}
JSON
rm -f "$OUT"
(cd "$STAGE" && 7za a -tzip "$OUT" syrevo >/dev/null)
echo "$OUT"
