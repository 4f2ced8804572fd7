#!/bin/bash
# Regenerates the map sources in map/ and the test archives (needs smpq and imagemagick).
set -e
cd "$(dirname "$0")"
rm -rf map && mkdir -p map/Scripts
le() { printf '\\x%02x\\x%02x\\x%02x\\x%02x' $(($1 & 255)) $(($1 >> 8 & 255)) $(($1 >> 16 & 255)) $(($1 >> 24 & 255)); }

printf "$(le 25)$(le 3)$(le 6031)TRIGSTR_001\0Tester\0TRIGSTR_002\0TRIGSTR_003\0" > map/war3map.w3i
printf 'STRING 1\r\n{\r\nTest Map\r\n}\r\n\r\nSTRING 2\r\n{\r\nTwo lines\r\nof text\r\n}\r\n\r\nSTRING 3\r\n{\r\n1v1\r\n}\r\n' > map/war3map.wts
for i in $(seq 1 54); do printf 'function F%d takes nothing returns nothing\r\n    call DoNothing()\r\nendfunction\r\n' $i; done > map/war3map.j
printf 'native DoNothing takes nothing returns nothing\r\n' > map/Scripts/common.j
printf 'W3E!\x0b\x00\x00\x00L\x01' > map/war3map.w3e

# BLP1 minimap with JPEG content: header, JPEG header (up to the SOS marker), mipmap 0 (the rest).
convert -size 16x8 gradient:red-blue -quality 50 -strip map/mini.jpg
total=$(stat -c %s map/mini.jpg)
head=$(LC_ALL=C grep -obUaP '\xff\xda' map/mini.jpg | head -1 | cut -d: -f1)
{
    printf "BLP1$(le 0)$(le 0)$(le 16)$(le 8)$(le 4)$(le 0)$(le $((160 + head)))"
    for i in $(seq 15); do printf "$(le 0)"; done
    printf "$(le $((total - head)))"
    for i in $(seq 15); do printf "$(le 0)"; done
    printf "$(le $head)"
    cat map/mini.jpg
} > map/war3mapMap.blp
rm map/mini.jpg

# The Warcraft III map header block (512 bytes) comes before the archive.
build() {
    local out=$1; shift
    (cd map && rm -f ../tmp.mpq && smpq -c -q -M 1 -A "$@" ../tmp.mpq war3map.w3i war3map.wts war3map.j war3map.w3e war3mapMap.blp Scripts/common.j)
    { printf "HM3W$(le 0)Test Map\0$(le 0)$(le 2)"; head -c 487 /dev/zero; cat tmp.mpq; } > "$out"
    rm tmp.mpq
}
build zlib.w3x -C ZLIB -E -F
build pkware.w3x -C PKWARE -E
build bzip2.w3x -C BZIP2 -U
