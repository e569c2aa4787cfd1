#!/usr/bin/env bash
# Builds the stand-ins in stubs/ with gcc and TTRemoteTray.exe with xbuild, all into bin/.
set -e
cd "$(dirname "$0")"
mkdir -p bin
gcc -shared -fPIC -O2 -Wall -o bin/libttBdaDrvApi.so stubs/ttBdaDrvApi.c -lpthread
gcc -shared -fPIC -O2 -Wall -o bin/libuser32.so stubs/user32.c -lX11 -lXtst -lXRes -lpthread
gcc -O2 -Wall -o bin/dvbdream.exe stubs/dvbdream.c -lX11
xbuild /nologo /verbosity:quiet src/TTRemoteTray/TTRemoteTray.csproj
