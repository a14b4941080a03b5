#!/usr/bin/env python3
"""Makes item.bytes and compose.bytes from items.txt and compose.txt (run it in this folder).

items.txt: one block per item, "[id]" then "field = value" lines naming only the fields that
differ from DEFAULTS below; "#" starts a comment. Values: text as is; numbers; bools
true/false (or 1/0); arrays comma-separated ("a, b, c"; empty for none); colours "r, g, b" (0-255).
compose.txt: one rule a line, "id1 + id2 = id3".

The binary is what SceneModel.ParseItemConfig / ParseComposeConfig read through ParseUtil,
all little-endian: int32 count, then per item the FIELDS below in order. int32 / float32;
byte = one byte (0-255); bool = one byte 0/1; str = int32 UTF-8 byte length then the bytes;
int[] / str[] = int32 count then the elements; color = three bytes r, g, b.
"""
import struct
import sys

# (field, kind, default) in the order ParseItemConfig reads them.
FIELDS = [
    ("id", "str", ""), ("type", "byte", 0), ("layer", "byte", 0), ("name", "str", ""),
    ("model", "str", ""), ("scale", "float", 1.0),
    ("scriptType", "byte", 0), ("canEat", "bool", False), ("canSit", "bool", False),
    ("sitType", "byte", 0), ("lieType", "byte", 0), ("placeType", "int", 0),
    ("placeAttachType", "int", 0), ("placeSortType", "int", 0), ("canPlaceTypes", "int[]", []),
    ("placeAmount", "int", 0), ("checkDirType", "byte", 0), ("canDrag", "bool", True),
    ("dragX", "float", 0.0), ("dragY", "float", 0.0), ("dragAngle", "int", 0),
    ("dragEfc", "str", ""), ("dragSound", "str[]", []), ("effect", "str", ""),
    ("clickSound", "str[]", []), ("quicklyClickSound", "str[]", []), ("canHold", "bool", False),
    ("holdX", "float", 0.0), ("holdY", "float", 0.0), ("holdAngle", "int", 0), ("holdFlip", "byte", 0),
    ("dirX", "int", 1), ("canPutHead", "bool", False), ("putHeadX", "float", 0.0),
    ("putHeadY", "float", 0.0), ("putHeadAngle", "int", 0), ("hideHair", "bool", False),
    ("hideTops", "bool", False), ("hidePants", "bool", False), ("hideShoes", "bool", False),
    ("canPutFace", "bool", False), ("putFaceX", "float", 0.0), ("putFaceY", "float", 0.0),
    ("putFaceAngle", "int", 0),
    ("canPutBody", "bool", False), ("putBodyX", "float", 0.0), ("putBodyY", "float", 0.0),
    ("putBodyAngle", "int", 0), ("canPutHand", "bool", False), ("putHandX", "float", 0.0),
    ("putHandY", "float", 0.0), ("putHandAngle", "int", 0), ("putHandFlip", "bool", False),
    ("canPutLeg", "bool", False), ("putLegX", "float", 0.0), ("putLegY", "float", 0.0),
    ("putLegAngle", "int", 0), ("canDestroy", "bool", False),
    ("headId", "int", 0), ("hairId", "int", 0), ("bodyId", "int", 0), ("topsId", "int", 0),
    ("topsIconId", "int", 0), ("pantsId", "int", 0), ("shoesId", "int", 0), ("browId", "int", 0),
    ("eyeId", "int", 0), ("noseId", "int", 0), ("mouthId", "int", 0), ("featureId", "int", 0),
    ("normalAngle", "int", 0), ("parentAngleTyes", "int[]", []), ("parentAngles", "int[]", []),
    ("clrChildAngle", "bool", False), ("childAngle", "int", 0),
    ("hairColor", "color", (0, 0, 0)), ("bodyColor", "color", (0, 0, 0)), ("color", "color", (0, 0, 0)),
    ("scriptParams", "str", ""),
    ("createIds", "str[]", []), ("createAmount", "int", 0), ("changeIds", "str[]", []),
    ("tyreId", "byte", 0), ("state", "int", 0), ("parmsKey", "str[]", []), ("parmsVal", "str[]", []),
    ("canFlip", "bool", False), ("canBurn", "bool", False), ("forceStand", "bool", False),
    ("collForceFront", "bool", False), ("floatType", "byte", 0), ("floatWaterHeight", "float", 0.0),
    ("dontPutOtherScene", "bool", False), ("canTouch", "bool", True), ("lockCamera", "bool", False),
    ("isPoison", "bool", False), ("holdType", "byte", 0),
]
KINDS = {name: kind for name, kind, _ in FIELDS}


def fail(where, msg):
    sys.exit("%s: %s" % (where, msg))


def parse_value(kind, text, where):
    text = text.strip()
    try:
        if kind == "str":
            return text
        if kind in ("int", "byte"):
            n = int(text)
            if kind == "byte" and not 0 <= n <= 255:
                fail(where, "%d is not a byte (0-255)" % n)
            return n
        if kind == "float":
            return float(text)
        if kind == "bool":
            if text.lower() in ("true", "1"):
                return True
            if text.lower() in ("false", "0"):
                return False
            fail(where, "%r is not true/false" % text)
        parts = [p.strip() for p in text.split(",")] if text else []
        if kind == "str[]":
            return parts
        if kind == "int[]":
            return [int(p) for p in parts]
        if kind == "color":
            rgb = tuple(int(p) for p in parts)
            if len(rgb) != 3 or not all(0 <= c <= 255 for c in rgb):
                fail(where, "a colour is three numbers 0-255")
            return rgb
    except ValueError:
        fail(where, "%r is not a %s" % (text, kind))


def read_items(path):
    items, cur = [], None
    with open(path, encoding="utf-8") as f:
        for n, line in enumerate(f, 1):
            where = "%s:%d" % (path, n)
            line = line.split("#", 1)[0].strip()
            if not line:
                continue
            if line.startswith("[") and line.endswith("]"):
                cur = {"id": line[1:-1].strip()}
                if any(it["id"] == cur["id"] for it in items):
                    fail(where, "item %s twice" % cur["id"])
                items.append(cur)
                continue
            if cur is None or "=" not in line:
                fail(where, "expected [id] or field = value")
            key, val = line.split("=", 1)
            key = key.strip()
            if key not in KINDS or key == "id":
                fail(where, "unknown field %r" % key)
            cur[key] = parse_value(KINDS[key], val, where)
    return items


def pack_str(s):
    b = s.encode("utf-8")
    return struct.pack("<i", len(b)) + b


def pack(kind, v):
    if kind == "str":
        return pack_str(v)
    if kind == "int":
        return struct.pack("<i", v)
    if kind == "byte":
        return struct.pack("<B", v)
    if kind == "bool":
        return struct.pack("<B", 1 if v else 0)
    if kind == "float":
        return struct.pack("<f", v)
    if kind == "int[]":
        return struct.pack("<i", len(v)) + b"".join(struct.pack("<i", x) for x in v)
    if kind == "str[]":
        return struct.pack("<i", len(v)) + b"".join(pack_str(x) for x in v)
    if kind == "color":
        return struct.pack("<BBB", *v)


def write_items(items, path):
    out = [struct.pack("<i", len(items))]
    for it in items:
        for name, kind, default in FIELDS:
            out.append(pack(kind, it.get(name, default)))
    with open(path, "wb") as f:
        f.write(b"".join(out))


def read_compose(path, ids):
    rules = []
    with open(path, encoding="utf-8") as f:
        for n, line in enumerate(f, 1):
            where = "%s:%d" % (path, n)
            line = line.split("#", 1)[0].strip()
            if not line:
                continue
            try:
                left, id3 = line.split("=")
                id1, id2 = left.split("+")
            except ValueError:
                fail(where, "expected id1 + id2 = id3")
            rule = (id1.strip(), id2.strip(), id3.strip())
            for i in rule:
                if i not in ids:
                    fail(where, "no item %r in items.txt" % i)
            rules.append(rule)
    return rules


def write_compose(rules, path):
    out = [struct.pack("<i", len(rules))]
    for rule in rules:
        out.extend(pack_str(i) for i in rule)
    with open(path, "wb") as f:
        f.write(b"".join(out))


if __name__ == "__main__":
    items = read_items("items.txt")
    write_items(items, "item.bytes")
    rules = read_compose("compose.txt", {it["id"] for it in items})
    write_compose(rules, "compose.bytes")
    print("item.bytes: %d items, compose.bytes: %d rules" % (len(items), len(rules)))
