#!/usr/bin/env bash
# Builds Prirenor.sln, runs every xunit test assembly under tests/ with xunit's console runner under
# Mono, and ends with one line "N passed, N failed". Exits non-zero when the build or a test fails.
set -u
cd "$(dirname "$0")"
export MONO_IOMAP=all
if ! dotnet build Prirenor.sln -nologo -clp:ErrorsOnly -v q; then
  echo "0 passed, 1 failed"; exit 1
fi
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
mapfile -t dlls < <(ls tests/*/bin/Debug/*.Tests.dll 2>/dev/null)
if [ ${#dlls[@]} -eq 0 ]; then echo "0 passed, 0 failed"; exit 0; fi
mkdir -p TestResults
rm -f TestResults/results.xml
x=""; command -v xvfb-run >/dev/null && x="xvfb-run -a"
$x mono "$runner" "${dlls[@]}" -noappdomain -xml TestResults/results.xml
rc=$?
python3 - <<'PY' || rc=1
import sys, xml.etree.ElementTree as ET
try:
    r = ET.parse('TestResults/results.xml').getroot()
except Exception:
    print("0 passed, 1 failed"); sys.exit(1)
p = sum(int(a.get('passed', 0)) for a in r.iter('assembly'))
f = sum(int(a.get('failed', 0)) + int(a.get('errors', 0)) for a in r.iter('assembly'))
s = sum(int(a.get('skipped', 0)) for a in r.iter('assembly'))
print(f"{p} passed, {f} failed" + (f", {s} skipped" if s else ""))
sys.exit(1 if f else 0)
PY
exit $rc
