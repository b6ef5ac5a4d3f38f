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
rm -f TestResults/*.xml
# WinForms needs a display: one Xvfb for the whole run when there is none.
if [ -z "${DISPLAY:-}" ] && command -v Xvfb >/dev/null; then
  dfile=$(mktemp)
  # -displayfd: Xvfb picks a free display and writes its number once it accepts clients;
  # -noreset: no server reset (and refused connections) each time the last client leaves.
  Xvfb -displayfd 9 -nolisten tcp -noreset 9>"$dfile" >/dev/null 2>&1 & xvfb=$!
  trap 'kill $xvfb 2>/dev/null; rm -f "$dfile"' EXIT
  for i in $(seq 1 600); do [ -s "$dfile" ] && break; sleep 0.1; done
  export DISPLAY=":$(head -n 1 "$dfile")"
fi
# One process per test assembly: the parts keep static state, so assemblies don't share a domain.
rc=0
for dll in "${dlls[@]}"; do
  name=$(basename "$dll" .dll)
  mono "$runner" "$dll" -noappdomain -xml "TestResults/$name.xml" || rc=1
done
TEST_DLLS="$(printf '%s\n' "${dlls[@]}")" python3 - <<'PY' || rc=1
import sys, xml.etree.ElementTree as ET
import os
dlls = [l for l in os.environ['TEST_DLLS'].split('\n') if l]
p = f = s = 0
for dll in dlls:
    try:
        r = ET.parse('TestResults/%s.xml' % os.path.basename(dll)[:-4]).getroot()
    except Exception:
        f += 1; continue  # the runner died before writing its results
    p += sum(int(a.get('passed', 0)) for a in r.iter('assembly'))
    f += sum(int(a.get('failed', 0)) + int(a.get('errors', 0)) for a in r.iter('assembly'))
    s += sum(int(a.get('skipped', 0)) for a in r.iter('assembly'))
print(f"{p} passed, {f} failed" + (f", {s} skipped" if s else ""))
sys.exit(1 if f else 0)
PY
exit $rc
