#!/bin/sh
# Starts the work portal under xsp4, Mono's ASP.NET server.
#   web/start.sh                 serves on port 8080 (PORT=..., ADDRESS=127.0.0.1 to listen on this machine only)
#   PRIRENOR_BIN=dir web/start.sh  takes the assemblies from dir instead of the build outputs
#   PRIRENOR_ROOT=dir            the work tree whose build outputs are taken (default: the folder above web/)
# Needs: mono-complete and mono-xsp4 (Debian), the solution built (dotnet build Prirenor.sln), a database
# server for the connection string in web/web.config (PROVIDERTYPE, DSNDB).
set -e
WEB=$(cd "$(dirname "$0")" && pwd)
ROOT=${PRIRENOR_ROOT:-$(dirname "$WEB")}

# bin: the assemblies of 025 (its bin/Debug holds every assembly the web modules reference); until 025
# builds, 042's.
if [ -z "$PRIRENOR_BIN" ]; then
    PRIRENOR_BIN=$ROOT/025_PrireNorWebModules/bin/Debug
    [ -f "$PRIRENOR_BIN/PrireNor.Web.Modules.dll" ] || PRIRENOR_BIN=$ROOT/042_PrireNorUI/bin/Debug
fi
[ -f "$PRIRENOR_BIN/PrireNor.UI.dll" ] || { echo "start.sh: no build outputs in $PRIRENOR_BIN (dotnet build Prirenor.sln)" >&2; exit 1; }
mkdir -p "$WEB/bin"
cp -r "$PRIRENOR_BIN"/. "$WEB/bin/"
# Mono's maps of the Windows libraries that the code P/Invokes (PrireNor.Configuration.dll.config).
cp "$WEB"/*.dll.config "$WEB/bin/"

# Debian's xsp4 4.2 was built against Mono.Security.Protocol.Tls, which Mono 6 removed, and stops with a
# TypeLoadException. Then a copy of it whose five TLS type references point at a stand-in is used
# (web/xsp4-compat; plain HTTP only), found first through MONO_PATH.
XSP4=/usr/lib/mono/4.5/xsp4.exe
if ! mono "$XSP4" --version >/dev/null 2>&1; then
    FIX=$WEB/.xsp4
    if [ ! -f "$FIX/xsp4.exe" ] || [ "$XSP4" -nt "$FIX/xsp4.exe" ] || [ "$WEB/xsp4-compat/MonoSecurityTlsCompat.cs" -nt "$FIX/xsp4.exe" ]; then
        mkdir -p "$FIX"
        mcs -nologo -target:library -out:"$FIX/Mono.Security.Tls.Compat.dll" "$WEB/xsp4-compat/MonoSecurityTlsCompat.cs"
        mcs -nologo -r:/usr/lib/mono/gac/Mono.Cecil/0.11.0.0__0738eb9f132ed756/Mono.Cecil.dll \
            -out:"$FIX/patch-xsp4.exe" "$WEB/xsp4-compat/patch-xsp4.cs"
        mono "$FIX/patch-xsp4.exe" "$XSP4" "$FIX/xsp4.exe"
    fi
    XSP4=$FIX/xsp4.exe
    MONO_PATH=$FIX${MONO_PATH:+:$MONO_PATH}
    export MONO_PATH
fi

# The code uses backslashed paths in places.
MONO_IOMAP=${MONO_IOMAP:-all}
export MONO_IOMAP
cd "$WEB"
exec mono $MONO_OPTIONS "$XSP4" --port "${PORT:-8080}" ${ADDRESS:+--address "$ADDRESS"} --root "$WEB" --applications "/:$WEB" --nonstop
