#!/usr/bin/env python3
"""SQL Server stand-in: a small TDS 7.4 listener over SQLite, for GalveVia.class_SQL and ValdaLor.

Stands in for the SQL Server hosts (cloud, local JalleLio, LMIS) that the code reaches through
System.Data.SqlClient (GAPS.md §6.1). It speaks just enough TDS for Mono's managed SqlClient:
PRELOGIN (answers ENCRYPT_NOT_SUP), LOGIN7 (any user and password), SQL batches, and RPC
sp_executesql with typed parameters (also batched RPCs, as SqlDataAdapter.UpdateBatchSize sends).
Each statement runs on a real SQLite database, translated from the T-SQL the project writes:
N'' literals, [names], getdate(), top n, as 'alias', identity columns, output inserted.* /
deleted.* (SQLite RETURNING), the sys.tables/key_constraints/index_columns/columns catalog,
SET FMTONLY / NO_BROWSETABLE (browse-mode TABNAME/COLINFO for SqlCommandBuilder). Identifiers
and text columns compare case- and width-insensitively, with trailing blanks ignored (as under
Japanese_CI_AS). Failing statements answer with an ERROR token, so the client raises SqlException.

Start (one command; Ctrl+C or kill <pid> stops it):
    python3 stubs/SqlServer/sqlserver_standin.py --port 14330 --data /tmp/sqldata
Each database is the SQLite file DATA/<catalog>.sqlite, chosen by the connection string's
Initial Catalog (Database). A missing file is created from schema/<catalog>.sql (cloud,
jallelio, lmis); an unknown catalog without a schema script fails the login.
Connection string:
    Data Source=127.0.0.1,14330;Initial Catalog=cloud;User ID=sa;Password=sa;Pooling=false
(Pooling=true works as well; Pooling=false keeps no client connection open across a server restart.)
"""
import argparse
import datetime
import os
import re
import socket
import socketserver
import sqlite3
import struct
import threading
import unicodedata

SCHEMA_DIR = os.path.join(os.path.dirname(os.path.abspath(__file__)), "schema")
COLLATION = bytes([0x11, 0x04, 0xD0, 0x00, 0x00])   # LCID 0x0411 (Japanese), ignore case/kana/width
NOW_SQL = "(strftime('%Y-%m-%d %H:%M:%f','now','localtime'))"
CREATE_LOCK = threading.Lock()


def fold(name):
    """Key for case-, width- and trailing-blank-insensitive comparison."""
    return unicodedata.normalize("NFKC", name).rstrip(" ").casefold()


def jp_ci(a, b):
    a, b = fold(a), fold(b)
    return (a > b) - (a < b)


# ---------------------------------------------------------------- T-SQL tokens and translation
TOKEN_RE = re.compile(r"""
 (?P<ws>\s+)
|(?P<com>--[^\n]*|/\*.*?\*/)
|(?P<str>[Nn]?'(?:[^']|'')*')
|(?P<br>\[(?:[^\]]|\]\])*\])
|(?P<dq>"(?:[^"]|"")*")
|(?P<param>@@?\w+)
|(?P<hex>0[xX][0-9a-fA-F]*)
|(?P<num>(?:\d+\.?\d*|\.\d+)(?:[eE][+-]?\d+)?)
|(?P<id>[^\W\d]\w*|\#\w+)
|(?P<op><>|!=|>=|<=|\|\||.)
""", re.S | re.X)


class SqlError(Exception):
    pass


def tokenize(sql):
    toks = []
    for m in TOKEN_RE.finditer(sql):
        kind = m.lastgroup
        if kind == "com":
            kind, text = "ws", " "
        else:
            text = m.group()
        if kind in ("br", "dq"):
            toks.append(("name", text[1:-1].replace(text[-1] * 2, text[-1])))
        else:
            toks.append((kind, text))
    return toks


def sig(toks):
    """Indexes of the tokens that are not white space."""
    return [i for i, t in enumerate(toks) if t[0] != "ws"]


def is_kw(tok, *words):
    return tok[0] == "id" and tok[1].lower() in words


def split_batch(sql):
    """Splits a batch at top-level ';' and before 'SET <option> ON|OFF'."""
    stmts, cur, depth = [], [], 0
    toks = tokenize(sql)
    for i, t in enumerate(toks):
        if t[1] == "(":
            depth += 1
        elif t[1] == ")":
            depth -= 1
        if depth == 0 and t == ("op", ";"):
            stmts.append(cur)
            cur = []
            continue
        if depth == 0 and is_kw(t, "set") and any(x[0] != "ws" for x in cur):
            nxt = [x for x in toks[i + 1:i + 6] if x[0] != "ws"]
            if len(nxt) >= 2 and is_kw(nxt[1], "on", "off"):
                stmts.append(cur)
                cur = []
        cur.append(t)
    stmts.append(cur)
    return [s for s in stmts if any(t[0] != "ws" for t in s)]


class Statement:
    """One T-SQL statement translated to SQLite."""

    def __init__(self, toks, db):
        self.db = db
        s = sig(toks)
        self.kind = toks[s[0]][1].lower() if toks[s[0]][0] == "id" else ""
        self.set_option = None
        self.tables = []          # tables and views the statement names, in order
        self.pre_sql = None       # UPDATE ... OUTPUT deleted.*: select of the old rows
        self.out_items = None
        if self.kind == "set":
            self.set_option = (toks[s[1]][1].lower(), toks[s[2]][1].lower() if len(s) > 2 else "")
            return
        toks = self._rewrite(toks)
        if self.kind == "create":
            toks = self._create(toks)
        self.sql = "".join(t[1] for t in toks).strip()

    def _name(self, name):
        real = self.db.names.get(fold(name), name)
        if fold(real) in self.db.tables and real not in self.tables:
            self.tables.append(real)
        return real

    def _rewrite(self, toks):
        out, limit, output = [], None, None
        s = sig(toks)
        pos = {i: n for n, i in enumerate(s)}
        depth, skip = 0, set()
        for n, i in enumerate(s):
            t = toks[i]
            if t[1] == "(":
                depth += 1
            elif t[1] == ")":
                depth -= 1
            if depth == 0 and is_kw(t, "output") and output is None and self.kind in ("insert", "update", "delete"):
                end = n + 1
                while end < len(s) and not is_kw(toks[s[end]], "values", "where", "select", "default", "from"):
                    end += 1
                output = self._output([toks[j] for j in s[n + 1:end]])
                skip.update(range(i, s[end] if end < len(s) else len(toks)))
        i = 0
        while i < len(toks):
            if i in skip:
                i += 1
                continue
            kind, text = toks[i]
            n = pos.get(i)
            nxt = [toks[j] for j in s[n + 1:n + 4]] if n is not None else []
            if kind == "str":
                out.append(("str", text[1:] if text[0] in "Nn" else text))
            elif kind == "name":
                out.append(("name", '"' + self._name(text).replace('"', '""') + '"'))
            elif kind == "id":
                low = text.lower()
                if low == "getdate" and len(nxt) >= 2 and nxt[0][1] == "(" and nxt[1][1] == ")":
                    out.append(("id", NOW_SQL))
                    i = s[n + 2] + 1
                    continue
                if low == "sys" and len(nxt) >= 2 and nxt[0][1] == ".":
                    out.append(("id", "sys_" + nxt[1][1].lower()))
                    i = s[n + 2] + 1
                    continue
                if low == "top" and n > 0 and is_kw(toks[s[n - 1]], "select", "distinct"):
                    if nxt[0][1] == "(":
                        limit, i = nxt[1][1], s[n + 3] + 1
                    else:
                        limit, i = nxt[0][1], s[n + 1] + 1
                    continue
                if low == "as" and nxt and nxt[0][0] == "str":
                    out.append(("id", text))
                    out.append(("ws", " "))
                    alias = nxt[0][1][1:] if nxt[0][1][0] in "Nn" else nxt[0][1]
                    out.append(("name", '"' + alias[1:-1].replace("''", "'").replace('"', '""') + '"'))
                    i = s[n + 1] + 1
                    continue
                real = self._name(text)
                if real.lower() != text.lower():
                    text = '"' + real.replace('"', '""') + '"'
                out.append(("id", text))
            else:
                out.append((kind, text))
            i += 1
        if output:
            self.out_items = output
            if self.kind == "update" and any(p == "deleted" for p, _ in output):
                self._update_pre(out)
                out += [("ws", " "), ("id", "RETURNING rowid AS __rid__, *")]
            else:
                out += [("ws", " "), ("id", "RETURNING " + ", ".join(c for _, c in output))]
                self.out_items = None
        if limit is not None:
            out += [("ws", " "), ("id", "LIMIT " + limit)]
        return out

    def _output(self, toks):
        items, cur = [], []
        for t in toks + [("op", ",")]:
            if t == ("op", ","):
                words = [x[1] for x in cur if x[0] != "ws"]
                if words:
                    prefix = words[0].lower()
                    col = words[2] if len(words) > 2 else "*"
                    items.append((prefix, col if col == "*" else '"' + self._name(col) + '"'))
                cur = []
            else:
                cur.append(t)
        return items

    def _update_pre(self, out):
        s = sig(out)
        set_at = next(n for n in s if is_kw(out[n], "set"))
        where_at = next((n for n in s if is_kw(out[n], "where")), len(out))
        table = "".join(t[1] for t in out[s[1]:set_at]).strip()
        where = "".join(t[1] for t in out[where_at:])
        self.pre_sql = "SELECT rowid AS __rid__, * FROM " + table + " " + where

    def _create(self, toks):
        """CREATE TABLE: identity columns become INTEGER PRIMARY KEY AUTOINCREMENT (their T-SQL
        type is kept in __identity) and text columns take the jp_ci collation."""
        s = sig(toks)
        if not is_kw(toks[s[1]], "table"):
            return toks
        table = toks[s[2]][1].strip('"')
        start = s[3]
        out, defs, cur, depth = toks[:start + 1], [], [], 0
        for t in toks[start + 1:]:
            if t[1] == "(":
                depth += 1
            elif t[1] == ")":
                depth -= 1
            if depth < 0:
                defs.append(cur)
                cur = [t]
                break
            if depth == 0 and t == ("op", ","):
                defs.append(cur)
                cur = []
            else:
                cur.append(t)
        tail = cur
        self.identity = []
        new_defs = []
        for d in defs:
            ds = [t for t in d if t[0] != "ws"]
            if is_kw(ds[0], "primary", "constraint", "unique", "foreign", "check"):
                new_defs.append("".join(t[1] for t in d))
                continue
            col = ds[0][1]
            if any(is_kw(t, "identity") for t in ds):
                self.identity.append((table, col.strip('"'), ds[1][1].lower()))
                new_defs.append(" " + col + " INTEGER PRIMARY KEY AUTOINCREMENT")
                continue
            text = "".join(t[1] for t in d)
            if ds[1][1].lower() in ("nvarchar", "nchar", "varchar", "char", "ntext", "text"):
                k = 2
                if len(ds) > 2 and ds[2][1] == "(":
                    k = next(j for j in range(2, len(ds)) if ds[j][1] == ")") + 1
                text = " " + " ".join(t[1] for t in ds[:k]).replace("( ", "(").replace(" )", ")") \
                       + " COLLATE jp_ci " + " ".join(t[1] for t in ds[k:])
            new_defs.append(text)
        return out + [("ws", ",".join(new_defs))] + tail


class Database:
    """One SQLite file; names are looked up width- and case-insensitively."""

    def __init__(self, path):
        self.con = sqlite3.connect(path, timeout=30, isolation_level=None)
        self.con.create_collation("jp_ci", jp_ci)
        self.con.execute("CREATE TABLE IF NOT EXISTS __identity (tbl TEXT, col TEXT, type TEXT)")
        self.con.executescript("""
CREATE TEMP VIEW sys_tables AS SELECT name, name AS object_id FROM sqlite_master WHERE type = 'table';
CREATE TEMP VIEW sys_columns AS SELECT m.name AS object_id, p.name AS name, p.cid + 1 AS column_id
  FROM sqlite_master m, pragma_table_info(m.name) p WHERE m.type IN ('table', 'view');
CREATE TEMP VIEW sys_key_constraints AS SELECT m.name AS parent_object_id, 'PK' AS type, 1 AS unique_index_id,
  'PK_' || m.name AS name FROM sqlite_master m WHERE m.type = 'table'
  AND EXISTS (SELECT 1 FROM pragma_table_info(m.name) p WHERE p.pk > 0);
CREATE TEMP VIEW sys_index_columns AS SELECT m.name AS object_id, 1 AS index_id, p.cid + 1 AS column_id,
  p.pk AS key_ordinal FROM sqlite_master m, pragma_table_info(m.name) p WHERE m.type = 'table' AND p.pk > 0;
""")
        self.refresh()

    def refresh(self):
        self.version = self.con.execute("PRAGMA schema_version").fetchone()[0]
        self.names, self.tables, self.columns = {}, {}, {}
        ident = {(fold(t), fold(c)): ty for t, c, ty in self.con.execute("SELECT tbl, col, type FROM __identity")}
        for name, kind in self.con.execute("SELECT name, type FROM sqlite_master WHERE type IN ('table', 'view')"):
            if name.startswith(("sqlite_", "__")):
                continue
            self.names[fold(name)] = name
            self.tables[fold(name)] = name
            cols = []
            for _, col, decl, _, _, pk in self.con.execute("SELECT * FROM pragma_table_info(?)", (name,)):
                self.names.setdefault(fold(col), col)
                idt = ident.get((fold(name), fold(col)))
                cols.append((col, idt or (decl or "").lower(), idt is not None, pk > 0))
            self.columns[fold(name)] = cols

    def run_script(self, sql):
        for toks in split_batch(sql):
            st = Statement(toks, self)
            self.con.execute(st.sql)
            for row in getattr(st, "identity", []):
                self.con.execute("INSERT INTO __identity VALUES (?, ?, ?)", row)
            self.refresh()


# ---------------------------------------------------------------- TDS values
def u8(v): return struct.pack("<B", v)
def u16(v): return struct.pack("<H", v)
def u32(v): return struct.pack("<I", v)
def u64(v): return struct.pack("<Q", v)
def bvarchar(s): return u8(len(s)) + s.encode("utf-16-le")
def usvarchar(s): return u16(len(s)) + s.encode("utf-16-le")


DT_FORMATS = ("%Y-%m-%d %H:%M:%S.%f", "%Y-%m-%d %H:%M:%S", "%Y-%m-%dT%H:%M:%S.%f", "%Y-%m-%dT%H:%M:%S",
              "%Y/%m/%d %H:%M:%S", "%Y-%m-%d", "%Y/%m/%d")


def to_datetime(v):
    if isinstance(v, str):
        for f in DT_FORMATS:
            try:
                return datetime.datetime.strptime(v.strip(), f)
            except ValueError:
                pass
    raise ValueError("not a datetime")


class Column:
    def __init__(self, name, kind, size=0, identity=False):
        self.name, self.kind, self.size, self.identity = name, kind, size, identity

    def typeinfo(self):
        k = self.kind
        if k == "int":
            return b"\x26" + u8(self.size)
        if k == "bit":
            return b"\x68\x01"
        if k == "float":
            return b"\x6d\x08"
        if k == "datetime":
            return b"\x6f\x08"
        if k == "nvarchar":
            return b"\xe7" + u16(self.size * 2 if self.size else 0xFFFF) + COLLATION
        return b"\xa5" + u16(0xFFFF)   # varbinary(max)

    def convert(self, v):
        """Checks / converts one SQLite value to this column's type (ValueError when it cannot)."""
        if v is None:
            return None
        k = self.kind
        if k in ("int", "bit"):
            if isinstance(v, float) and v.is_integer():
                v = int(v)
            if isinstance(v, str):
                v = int(v.strip())
            if not isinstance(v, int):
                raise ValueError
            if k == "bit":
                return 1 if v else 0
            if not -(1 << (self.size * 8 - 1)) <= v < (1 << (self.size * 8 - 1)):
                raise ValueError
            return v
        if k == "float":
            return float(v)
        if k == "datetime":
            return to_datetime(v)
        if k == "nvarchar":
            v = v if isinstance(v, str) else (v.hex() if isinstance(v, bytes) else str(v))
            if self.size and len(v) > self.size:
                raise ValueError
            return v
        if not isinstance(v, bytes):
            raise ValueError
        return v

    def value(self, v):
        k = self.kind
        if k in ("int", "bit", "float", "datetime") and v is None:
            return b"\x00"
        if k == "int":
            return u8(self.size) + v.to_bytes(self.size, "little", signed=True)
        if k == "bit":
            return b"\x01" + u8(1 if v else 0)
        if k == "float":
            return b"\x08" + struct.pack("<d", v)
        if k == "datetime":
            d = v - datetime.datetime(1900, 1, 1)
            ticks = round((d.seconds + d.microseconds / 1e6) * 300)
            return b"\x08" + struct.pack("<iI", d.days, ticks)
        data = None if v is None else (v.encode("utf-16-le") if k == "nvarchar" else v)
        if k == "nvarchar" and self.size:
            return b"\xff\xff" if data is None else u16(len(data)) + data
        if data is None:
            return b"\xff" * 8
        return u64(len(data)) + (u32(len(data)) + data if data else b"") + u32(0)


def column_from_decl(name, decl, identity):
    d = decl.lower()
    m = re.match(r"(\w+)\s*(?:\(\s*(\d+)?)?", d)
    base, size = (m.group(1), int(m.group(2) or 0)) if m else ("", 0)
    if base in ("bigint", "int", "integer", "smallint", "tinyint"):
        return Column(name, "int", {"bigint": 8, "smallint": 2, "tinyint": 1}.get(base, 4), identity)
    if base == "bit":
        return Column(name, "bit")
    if base in ("float", "real", "decimal", "numeric", "money", "double"):
        return Column(name, "float")
    if base in ("datetime", "smalldatetime", "date", "datetime2"):
        return Column(name, "datetime")
    if base in ("nvarchar", "nchar", "varchar", "char"):
        return Column(name, "nvarchar", size if 0 < size <= 4000 else 0)
    if base in ("ntext", "text"):
        return Column(name, "nvarchar", 0)
    if base in ("image", "varbinary", "binary", "blob"):
        return Column(name, "varbinary")
    return None


def column_from_values(name, vals):
    vals = [v for v in vals if v is not None]
    if vals and all(isinstance(v, int) for v in vals):
        return Column(name, "int", 4 if all(-2**31 <= v < 2**31 for v in vals) else 8)
    if vals and all(isinstance(v, (int, float)) for v in vals):
        return Column(name, "float")
    if vals and all(isinstance(v, bytes) for v in vals):
        return Column(name, "varbinary")
    return Column(name, "nvarchar", 0)


# ---------------------------------------------------------------- TDS session
class Session(socketserver.BaseRequestHandler):
    data_dir = "."

    def setup(self):
        self.packet_size = 4096
        self.db = None
        self.fmtonly = self.browse = False

    # -- packets
    def read_message(self):
        payload, ptype = b"", None
        while True:
            head = self._recv(8)
            if head is None:
                return None, None, None
            ptype, status, length = head[0], head[1], struct.unpack(">H", head[2:4])[0]
            payload += self._recv(length - 8) or b""
            if status & 0x01:
                return ptype, status, payload

    def _recv(self, n):
        buf = b""
        while len(buf) < n:
            chunk = self.request.recv(n - len(buf))
            if not chunk:
                return None
            buf += chunk
        return buf

    def send(self, data, ptype=0x04):
        size = self.packet_size - 8
        chunks = [data[i:i + size] for i in range(0, len(data), size)] or [b""]
        for n, c in enumerate(chunks):
            last = n == len(chunks) - 1
            self.request.sendall(struct.pack(">BBHHBB", ptype, 1 if last else 0, len(c) + 8, 0x34, (n + 1) & 0xFF, 0) + c)

    def handle(self):
        try:
            while True:
                ptype, status, data = self.read_message()
                if ptype is None:
                    return
                if ptype == 0x12:
                    self.prelogin()
                elif ptype == 0x10:
                    self.login(data)
                elif ptype in (0x01, 0x03):
                    self.reset(status)
                    try:
                        out = self.sql_batch(data) if ptype == 0x01 else self.rpc(data)
                    except Exception as e:   # a request the stand-in cannot read
                        out = error(50000, str(e)) + done(0x02, 0)
                    self.send(self.reset_ack(status) + out)
                elif ptype == 0x06:
                    self.send(done(0x20, 0))
                elif ptype == 0x0E:
                    self.send(done(0, 0))
        except (ConnectionError, OSError):
            pass
        finally:
            if self.db:
                self.db.con.close()

    def reset(self, status):
        if status & 0x18:
            self.fmtonly = self.browse = False

    @staticmethod
    def reset_ack(status):
        return b"\xe3" + u16(3) + b"\x12\x00\x00" if status & 0x18 else b""

    # -- handshake
    def prelogin(self):
        opts = [(0, bytes([15, 0, 0x07, 0xD0, 0, 0])), (1, b"\x02"), (2, b"\x00"), (3, b""), (4, b"\x00")]
        head_len = len(opts) * 5 + 1
        head, body = b"", b""
        for tok, val in opts:
            head += struct.pack(">BHH", tok, head_len + len(body), len(val))
            body += val
        self.send(head + b"\xff" + body)

    def login(self, data):
        self.packet_size = min(max(struct.unpack("<I", data[8:12])[0], 512), 32767)
        ib, cch = struct.unpack("<HH", data[68:72])
        catalog = data[ib:ib + cch * 2].decode("utf-16-le") or "master"
        try:
            self.db = open_database(self.data_dir, catalog)
        except SqlError as e:
            self.send(error(4060, str(e), 11) + done(0x02, 0))
            return
        ack = u8(1) + b"\x74\x00\x00\x04" + bvarchar("SQL Server stand-in") + bytes([15, 0, 0x07, 0xD0])
        out = b"\xad" + u16(len(ack)) + ack
        out += envchange(1, bvarchar(catalog) + bvarchar("master"))
        out += envchange(7, u8(5) + COLLATION + u8(0))
        out += envchange(4, bvarchar(str(self.packet_size)) + bvarchar("4096"))
        self.send(out + done(0, 0))

    # -- requests
    def sql_batch(self, data):
        text = data[struct.unpack("<I", data[:4])[0]:].decode("utf-16-le", "replace")
        out = b""
        for toks in split_batch(text):
            res, ok = self.execute(toks, {}, 0xFD)
            out += res
            if not ok:
                break
        if not out:
            return done(0, 0)
        status = struct.unpack("<H", out[-12:-10])[0] & ~0x01
        return out[:-12] + u16(status) + out[-10:]

    def rpc(self, data):
        p = struct.unpack("<I", data[:4])[0]
        out = b""
        while p < len(data):
            namelen = struct.unpack("<H", data[p:p + 2])[0]
            p += 2
            if namelen == 0xFFFF:
                proc = struct.unpack("<H", data[p:p + 2])[0]
                p += 2
            else:
                proc = data[p:p + namelen * 2].decode("utf-16-le").lower()
                p += namelen * 2
            p += 2   # option flags
            params = []
            while p < len(data) and data[p] not in (0xFF, 0xFE):
                nlen = data[p]
                name = data[p + 1:p + 1 + nlen * 2].decode("utf-16-le")
                p += 1 + nlen * 2 + 1
                val, p = read_param(data, p)
                params.append((name, val))
            last = p >= len(data)
            p += 1
            if proc not in (10, "sp_executesql"):
                out += error(2812, "Could not find stored procedure '%s'." % proc) + done(0x02, 0, 0xFE)
                continue
            binds = {n.lstrip("@"): v for n, v in params[2:]}
            body, ok = b"", True
            for toks in split_batch(params[0][1]):
                res, ok = self.execute(toks, binds, 0xFF)
                body += res
                if not ok:
                    break
            out += body + b"\x79" + u32(0) + done((0 if last else 0x01) | (0 if ok else 0x02), 0, 0xFE)
        return out

    def execute(self, toks, binds, done_token):
        """Runs one statement; returns (tokens, ok). Every result ends with DONE_MORE."""
        try:
            if self.db.con.execute("PRAGMA schema_version").fetchone()[0] != self.db.version:
                self.db.refresh()
            st = Statement(toks, self.db)
            if st.set_option:
                if st.set_option[0] == "fmtonly":
                    self.fmtonly = st.set_option[1] == "on"
                elif st.set_option[0] == "no_browsetable":
                    self.browse = st.set_option[1] == "on"
                return done(0x01, 0, done_token), True
            if self.fmtonly and st.kind not in ("select", "with"):
                return done(0x01, 0, done_token), True
            cur = self.db.con.cursor()
            old = {}
            if st.pre_sql:
                cur.execute(st.pre_sql, binds)
                names = [d[0] for d in cur.description]
                old = {r[0]: dict(zip(names[1:], r[1:])) for r in cur.fetchall()}
            cur.execute(st.sql, binds)
            rows = cur.fetchall() if cur.description else None
            if rows is None:
                count = cur.rowcount if st.kind in ("insert", "update", "delete") else -1
                return done(0x01 | (0x10 if count >= 0 else 0), max(count, 0), done_token), True
            names = [d[0] for d in cur.description]
            if st.out_items:
                names, rows = update_output(st, names, rows, old)
            if self.fmtonly:
                rows = []
            return self.result(st, names, rows) + done(0x11, len(rows), done_token), True
        except Exception as e:   # any failure answers as an SQL error, as SQL Server would
            return error(50000, str(e)) + done(0x03, 0, done_token), False

    def result(self, st, names, rows):
        decls = {}
        for t in st.tables:
            for col, decl, ident, pk in self.db.columns.get(fold(t), []):
                decls.setdefault(fold(col), (t, col, decl, ident, pk))
        cols, out_rows, info = [], [list(r) for r in rows], []
        for i, name in enumerate(names):
            d = decls.get(fold(name))
            c = column_from_decl(name, d[2], d[3]) if d else None
            vals = [r[i] for r in out_rows]
            try:
                conv = [c.convert(v) for v in vals] if c else None
            except (ValueError, TypeError):
                conv = None
            if conv is None:
                c = column_from_values(name, vals)
                conv = [c.convert(v) for v in vals]
            for r, v in zip(out_rows, conv):
                r[i] = v
            cols.append(c)
            info.append(d)
        out = b"\x81" + u16(len(cols))
        for c in cols:
            flags = 0x0001 | 0x0008 | (0x0010 if c.identity else 0)
            out += u32(0) + u16(flags) + c.typeinfo() + bvarchar(c.name)
        if self.browse:
            tabs = [t for t in st.tables if any(d and d[0] == t for d in info)]
            out += b"\xa4" + token_body(b"".join(u8(1) + usvarchar(t) for t in tabs))
            ci = b""
            for n, d in enumerate(info):
                if d and d[0] in tabs:
                    ci += u8(n + 1) + u8(tabs.index(d[0]) + 1) + u8(0x08 if d[4] else 0)
                else:
                    ci += u8(n + 1) + u8(0) + u8(0x04)
            out += b"\xa5" + token_body(ci)
        for r in out_rows:
            out += b"\xd1" + b"".join(c.value(v) for c, v in zip(cols, r))
        return out


def update_output(st, names, rows, old):
    """Builds the OUTPUT list of an UPDATE that asks for deleted.* values."""
    cols = names[1:]
    out_names, out_rows = [], []
    for prefix, col in st.out_items:
        out_names += cols if col == "*" else [col.strip('"')]
    for r in rows:
        new = dict(zip(cols, r[1:]))
        before = old.get(r[0], {})
        vals = []
        for prefix, col in st.out_items:
            src = before if prefix == "deleted" else new
            vals += [src.get(c) for c in cols] if col == "*" else [src.get(col.strip('"'))]
        out_rows.append(vals)
    return out_names, out_rows


def read_param(d, p):
    """Reads TYPE_INFO and value of one RPC parameter; returns (python value, new position)."""
    t = d[p]
    p += 1
    fixed = {0x30: 1, 0x32: 1, 0x34: 2, 0x38: 4, 0x7F: 8, 0x3E: 8, 0x3B: 4, 0x3D: 8, 0x1F: 0}
    if t in fixed:
        n = fixed[t]
        return decode_fixed(t, d[p:p + n]), p + n
    if t in (0x26, 0x68, 0x6D, 0x6F):
        p += 1
        n = d[p]
        return (decode_fixed(t, d[p + 1:p + 1 + n]) if n else None), p + 1 + n
    if t in (0xE7, 0xEF, 0xA7, 0xAF, 0xA5, 0xAD):
        maxlen = struct.unpack("<H", d[p:p + 2])[0]
        p += 2
        enc = None
        if t in (0xE7, 0xEF):
            enc = "utf-16-le"
        elif t in (0xA7, 0xAF):
            enc = "cp932"
        if enc:
            p += 5
        if maxlen == 0xFFFF:
            total = struct.unpack("<Q", d[p:p + 8])[0]
            p += 8
            if total == 0xFFFFFFFFFFFFFFFF:
                return None, p
            raw = b""
            while True:
                n = struct.unpack("<I", d[p:p + 4])[0]
                p += 4
                if n == 0:
                    break
                raw += d[p:p + n]
                p += n
        else:
            n = struct.unpack("<H", d[p:p + 2])[0]
            p += 2
            if n == 0xFFFF:
                return None, p
            raw, p = d[p:p + n], p + n
        return (raw.decode(enc) if enc else bytes(raw)), p
    if t in (0x63, 0x22):
        p += 4
        enc = "utf-16-le" if t == 0x63 else None
        if enc:
            p += 5
        n = struct.unpack("<I", d[p:p + 4])[0]
        p += 4
        if n == 0xFFFFFFFF:
            return None, p
        raw = d[p:p + n]
        return (raw.decode(enc) if enc else bytes(raw)), p + n
    raise SqlError("parameter type 0x%02X is not supported by the stand-in" % t)


def decode_fixed(t, b):
    if t in (0x30, 0x32, 0x34, 0x38, 0x7F, 0x26, 0x68):
        return int.from_bytes(b, "little", signed=t not in (0x30, 0x32, 0x68))
    if t in (0x3E, 0x3B, 0x6D):
        return struct.unpack("<d" if len(b) == 8 else "<f", b)[0]
    if t in (0x3D, 0x6F):
        if len(b) == 4:
            days, mins = struct.unpack("<HH", b)
            dt = datetime.datetime(1900, 1, 1) + datetime.timedelta(days=days, minutes=mins)
        else:
            days, ticks = struct.unpack("<iI", b)
            dt = datetime.datetime(1900, 1, 1) + datetime.timedelta(days=days, milliseconds=round(ticks * 10 / 3))
        return dt.strftime("%Y-%m-%d %H:%M:%S.%f")[:23]
    return None


def token_body(b):
    return u16(len(b)) + b


def envchange(kind, body):
    return b"\xe3" + token_body(u8(kind) + body)


def done(status, count, token=0xFD):
    return u8(token) + u16(status) + u16(0) + u64(count)


def error(number, msg, klass=16):
    body = struct.pack("<iBB", number, 1, klass) + usvarchar(msg[:2000]) + bvarchar("standin") + bvarchar("") + struct.pack("<i", 1)
    return b"\xaa" + token_body(body)


def open_database(data_dir, catalog):
    path = os.path.join(data_dir, catalog.lower() + ".sqlite")
    with CREATE_LOCK:
        if not os.path.exists(path):
            script = os.path.join(SCHEMA_DIR, catalog.lower() + ".sql")
            if not os.path.exists(script):
                raise SqlError("Cannot open database \"%s\" requested by the login. The login failed." % catalog)
            db = Database(path)
            with open(script, encoding="utf-8") as f:
                db.run_script(f.read())
            return db
    return Database(path)


class Server(socketserver.ThreadingTCPServer):
    daemon_threads = True
    allow_reuse_address = True


def main():
    ap = argparse.ArgumentParser(description="SQL Server stand-in (TDS over SQLite)")
    ap.add_argument("--port", type=int, default=14330)
    ap.add_argument("--data", default=".", help="folder of the <catalog>.sqlite files")
    args = ap.parse_args()
    os.makedirs(args.data, exist_ok=True)
    Session.data_dir = args.data
    with Server(("127.0.0.1", args.port), Session) as srv:
        print("SQL Server stand-in on 127.0.0.1:%d, data in %s" % (args.port, os.path.abspath(args.data)), flush=True)
        try:
            srv.serve_forever()
        except KeyboardInterrupt:
            pass


if __name__ == "__main__":
    main()
