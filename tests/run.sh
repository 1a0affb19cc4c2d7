#!/usr/bin/env bash
# Builds everything and runs every test assembly under Mono (WinForms under Xvfb), then prints
# the totals as one line "N passed, N failed". Exits non-zero on a build or test failure.
set -u
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
dotnet build Solution.slnx -nologo -v q -clp:ErrorsOnly || exit 1
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
out=$(mktemp -d)
rc=0
for dll in tests/*/bin/Debug/net48/*.Tests.dll; do
  name=$(basename "$dll" .dll)
  xvfb-run -a mono "$runner" "$dll" -noshadow -parallel none -xml "$out/$name.xml" || rc=1
done
python3 - "$out" <<'PY' || rc=1
import glob, sys, xml.etree.ElementTree as ET
p = f = 0
for x in glob.glob(sys.argv[1] + "/*.xml"):
    for a in ET.parse(x).getroot().iter("assembly"):
        p += int(a.get("passed", 0)); f += int(a.get("failed", 0)) + int(a.get("errors", 0) or 0)
print("%d passed, %d failed" % (p, f))
sys.exit(1 if f or not p else 0)
PY
exit $rc
