#!/bin/bash
# Stand-ins for Warcraft III and WININET (issue 10). Builds under stubs/out: war3.exe (native, shows as
# process "war3"), game.dll of each version 1.15-1.21 (file version 1.VV.0.BUILD), their patch zips
# (folder 1.VV/ holding game.dll) and libWININET.so. Then lays out a War3 folder (war3.exe, game.dll of
# VERSION, replay/, Maps/), copies libWININET.so beside each built War3Share.exe, adds the Windows Run key
# to Mono's registry and, when given, fills
# the stand-in server's data folder (patch zips, update manifest with one newer file).
# Usage: stubs/make-war3.sh TARGET_DIR VERSION [SERVER_DATA_DIR]     VERSION: 15..21 (20 = 1.20)
set -e
STUBS="$(cd "$(dirname "$0")" && pwd)"
OUT="$STUBS/out"
TARGET="$1"
VERSION="$2"
DATA="$3"
if [ -z "$TARGET" ] || [ -z "$VERSION" ]; then
    echo "usage: $0 TARGET_DIR VERSION [SERVER_DATA_DIR]" >&2
    exit 1
fi

mkdir -p "$OUT/gamepatch"
gcc -O2 -o "$OUT/war3.exe" "$STUBS/war3/war3.c"
gcc -O2 -shared -fPIC -o "$OUT/libWININET.so" "$STUBS/wininet/wininet.c"
for vb in 15:5917 16:5926 17:5988 18:6030 19:6046 20:6074 21:6263; do
    v=${vb%:*}
    mkdir -p "$OUT/1.$v"
    echo "[assembly: System.Reflection.AssemblyFileVersion(\"1.$v.0.${vb#*:}\")]" > "$OUT/game$v.cs"
    mcs -nologo -target:library -out:"$OUT/1.$v/game.dll" "$OUT/game$v.cs"
    rm -f "$OUT/gamepatch/$v.zip"
    (cd "$OUT" && zip -qD "gamepatch/$v.zip" "1.$v/game.dll")
done

if [ ! -f "$OUT/1.$VERSION/game.dll" ]; then
    echo "unknown version $VERSION (15..21)" >&2
    exit 1
fi
mkdir -p "$TARGET/replay" "$TARGET/Maps"
cp "$OUT/war3.exe" "$OUT/1.$VERSION/game.dll" "$TARGET/"
for dir in "$STUBS"/../Obmevia.War3Share.Client/bin/*/net48; do
    if [ -d "$dir" ]; then cp "$OUT/libWININET.so" "$dir/"; fi
done
# The Windows Run key that every Windows registry has (ClientSettings.RunAtWindowsStart), in Mono's registry.
mkdir -p "$HOME/.mono/registry/CurrentUser/software/microsoft/windows/currentversion/run"

if [ -n "$DATA" ]; then
    mkdir -p "$DATA/maps" "$DATA/gamepatch" "$DATA/client"
    cp "$OUT"/gamepatch/*.zip "$DATA/gamepatch/"
    echo '[assembly: System.Reflection.AssemblyFileVersion("1.5.0.0")]' > "$OUT/update.cs"
    mcs -nologo -target:library -out:"$DATA/client/stub-update.dll" "$OUT/update.cs"
    printf -- '--替身服务器的测试更新\n--[description]测试更新\n--[version]1.5.0.0\n--[time]2025-01-01 00:00:00\nstub-update.dll\t1.5.0.0\t%s\thttp://{server}/client/stub-update.dll\n' \
        "$(stat -c %s "$DATA/client/stub-update.dll")" > "$DATA/client/versioninfo.txt"
fi
echo "War3 $VERSION laid out in $TARGET${DATA:+, server data in $DATA}"
