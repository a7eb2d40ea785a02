#!/bin/bash
# Installs 7za (Debian's p7zip-full), the archive tool that the Update program (SyreVo.Main.Update) and the
# auto-update job (SyreVo.Recovery.AutoUpdate) run to extract an update package. Run as root; safe to run again.
set -e
if ! command -v 7za >/dev/null 2>&1; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq p7zip-full >/dev/null
fi
