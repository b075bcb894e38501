#!/usr/bin/env python3
"""Packs every data/**/<table>.txt into Resources/Data/**/<table>.bytes: headerless fixed-width
little-endian records, fields in the order the table's loader reads them.

A table's first line names its fields' types: `# i32 id | s64 name | i64 exp`
(i8 i16 i32 i64 u8 u16 u32 u64 f32 f64 bool, sN = string in N bytes of UTF-8, NUL-padded).
Every other non-empty line not starting with '#' is a row, its values split by '|'."""
import os
import struct
import sys

ROOT = os.path.dirname(os.path.dirname(os.path.abspath(__file__)))
SRC = os.path.join(ROOT, "data")
OUT = os.path.join(ROOT, "Resources", "Data")
NUMBERS = {"i8": "b", "i16": "h", "i32": "i", "i64": "q", "u8": "B", "u16": "H", "u32": "I", "u64": "Q",
           "f32": "f", "f64": "d", "bool": "?"}


def pack_value(kind, text, where):
    if kind.startswith("s"):
        data = text.encode("utf-8")
        width = int(kind[1:])
        if len(data) > width:
            sys.exit("%s: '%s' is longer than %d bytes" % (where, text, width))
        return data.ljust(width, b"\0")
    if kind == "bool":
        return struct.pack("<?", text.lower() in ("1", "true"))
    value = float(text) if kind.startswith("f") else int(text, 0)
    return struct.pack("<" + NUMBERS[kind], value)


def pack_table(path):
    with open(path, encoding="utf-8") as f:
        lines = f.read().splitlines()
    kinds = [field.split()[0] for field in lines[0].lstrip("#").split("|")]
    out = bytearray()
    for number, line in enumerate(lines[1:], 2):
        if not line.strip() or line.startswith("#"):
            continue
        values = [value.strip() for value in line.split("|")]
        where = "%s:%d" % (os.path.relpath(path, ROOT), number)
        if len(values) != len(kinds):
            sys.exit("%s: %d values for %d fields" % (where, len(values), len(kinds)))
        row = b"".join(pack_value(kind, value, where) for kind, value in zip(kinds, values))
        if row[0] >= 0xC0:
            # The loaders loop on BinaryReader.PeekChar, which decodes UTF-8 and throws on a lead
            # byte of a multi-byte character (0xC0 or more) that the next bytes do not complete.
            sys.exit("%s: a row must start with a byte below 0xC0" % where)
        out += row
    return bytes(out)


def pack_strings(path):
    """A string table (data/Data_String/*.txt, one `key|text` a line): each record is the key, the
    text and the font size, each an int32 byte length then its UTF-8 bytes (no font size: length 0)."""
    out = bytearray()
    with open(path, encoding="utf-8") as f:
        for line in f.read().splitlines():
            if not line.strip() or line.startswith("#"):
                continue
            for field in line.split("|", 1) + [""]:
                data = field.encode("utf-8")
                out += struct.pack("<i", len(data)) + data
    return bytes(out)


def main():
    strings = os.path.join(SRC, "Data_String")
    for name in sorted(os.listdir(strings)) if os.path.isdir(strings) else []:
        target = os.path.join(ROOT, "Resources", "Data_String", name[:-4] + ".bytes")
        with open(target, "wb") as f:
            f.write(pack_strings(os.path.join(strings, name)))
        print(os.path.relpath(target, ROOT))
    for folder, _, names in os.walk(SRC):
        if folder.startswith(strings):
            continue
        for name in sorted(names):
            if not name.endswith(".txt"):
                continue
            rel = os.path.relpath(os.path.join(folder, name), SRC)[:-4] + ".bytes"
            target = os.path.join(OUT, rel)
            os.makedirs(os.path.dirname(target), exist_ok=True)
            with open(target, "wb") as f:
                f.write(pack_table(os.path.join(folder, name)))
            print(os.path.relpath(target, ROOT))


if __name__ == "__main__":
    main()
