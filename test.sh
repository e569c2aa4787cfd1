#!/usr/bin/env bash
# Builds everything and runs the NUnit tests on a new Xvfb display with icewm and trayer: bash test.sh
set -eu -o pipefail
cd "$(dirname "$0")"
./build.sh
xbuild /nologo /verbosity:quiet tests/TTRemoteTray.Tests/TTRemoteTray.Tests.csproj
cp src/TTRemoteTray/TTRemoteTray.ini bin/
# NUnit runs from bin/, so Application.StartupPath is the exe's folder, as when the program runs.
cp /usr/lib/nunit/nunit-console.exe /usr/lib/nunit/nunit-console.exe.config bin/
export MONO_IOMAP=all TT_PIPE=/tmp/ttremote-test.$$
trap 'rm -f "$TT_PIPE"' EXIT
status=0
xvfb-run -a -s "-screen 0 1280x1024x24" bash -c \
  'icewm -c "$PWD/icewm.preferences" >/dev/null 2>&1 & sleep 2
   trayer --edge top --align right --widthtype request --height 24 >/dev/null 2>&1 & sleep 1
   mono bin/nunit-console.exe -nologo -noshadow -domain=None -work=bin bin/TTRemoteTray.Tests.dll "$@"' \
  test "$@" | tee bin/test.log || status=1
sed -n 's/^Tests run: \([0-9]*\), Errors: \([0-9]*\), Failures: \([0-9]*\).*/\1 \2 \3/p' bin/test.log |
  while read run errors failures; do echo "$((run - errors - failures)) passed, $((errors + failures)) failed"; done
exit $status
