#!/usr/bin/env bash
# The printer's stand-in: CUPS with its virtual PDF printer "PDF" as the default; pages land in ~/PDF.
set -euo pipefail
export PATH="$PATH:/usr/sbin:/sbin"
pgrep -x cupsd >/dev/null || cupsd
for i in $(seq 20); do lpstat -r >/dev/null 2>&1 && break; sleep 0.5; done
lpstat -p PDF >/dev/null 2>&1 || lpadmin -p PDF -v cups-pdf:/ -E -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd
lpadmin -d PDF
