#!/usr/bin/env python3
"""Stand-in for Microsoft SQL Server (the metdab2 database the database library BoMetDac/DaMetDac/DaSC talks to).

SQL Server can't be had on these machines. This server speaks enough of SQL Server's wire protocol
(TDS 7.4) for System.Data.SqlClient: pre-login without encryption, any login accepted, SQL batches,
RPC calls of sp_executesql, result sets, row counts, errors (SqlException) and transactions begun,
committed and rolled back through SqlTransaction. Statements run on SQLite (Python's sqlite3), after
the few translations the library's T-SQL needs. The database is made from the schema script that
ships with DaMetDac (DaMetDac/sql/*.sql) unless --schema names another one.

    python3 stubs/SqlServer/sqlserver.py --port 14330 [--schema file.sql]

It prints "listening on 127.0.0.1:<port>" once it accepts connections (--port 0 picks a free port).
"""
import argparse, datetime, decimal, glob, os, re, shutil, signal, socketserver, sqlite3, stat, struct, sys, tempfile, threading, uuid

BASE_DATE = datetime.datetime(1900, 1, 1)
COLLATION = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])  # Latin1_General_CI_AS
TEXT_TYPES = ("char", "varchar", "nchar", "nvarchar", "text", "ntext", "sysname")
DATE_RE = re.compile(r"^\d{4}-\d\d-\d\d(?:[ T]\d\d:\d\d(?::\d\d(?:\.\d+)?)?)?$")


class SqlError(Exception):
    def __init__(self, number, message):
        Exception.__init__(self, message)
        self.number = number


# ---------------------------------------------------------------- T-SQL into SQLite

def tokenize(sql):
    """Splits off string literals (kept in a list, code refers to them as \x01n\x01) and drops comments."""
    out, lits, i, n = [], [], 0, len(sql)
    while i < n:
        c = sql[i]
        if c == "'" or (c in "Nn" and sql[i + 1:i + 2] == "'" and (i == 0 or not (sql[i - 1].isalnum() or sql[i - 1] == "_"))):
            j = i + (2 if c != "'" else 1)
            s = []
            while j < n:
                if sql[j] == "'":
                    if sql[j + 1:j + 2] == "'":
                        s.append("'")
                        j += 2
                        continue
                    break
                s.append(sql[j])
                j += 1
            out.append("\x01%d\x01" % len(lits))
            lits.append("".join(s))
            i = j + 1
        elif sql.startswith("--", i):
            j = sql.find("\n", i)
            i = n if j < 0 else j
        elif sql.startswith("/*", i):
            j = sql.find("*/", i + 2)
            i = n if j < 0 else j + 2
        elif c == "[":
            j = sql.find("]", i)
            j = n if j < 0 else j + 1
            out.append(sql[i:j])
            i = j
        else:
            out.append(c)
            i += 1
    return "".join(out), lits


STARTERS = re.compile(r"\b(INSERT|UPDATE|DELETE|ALTER|CREATE|DROP|SELECT|USE|SET|IF)\b", re.I)


def split_statements(code):
    """Splits T-SQL (literals already taken out) into statements: at ';' and where a new statement starts."""
    stmts, depth, start, i = [], 0, 0, 0
    first = None
    prev_word = ""
    while i < len(code):
        c = code[i]
        if c == "(":
            depth += 1
        elif c == ")":
            depth -= 1
        elif c == ";" and depth == 0:
            stmts.append(code[start:i])
            start, first = i + 1, None
        elif depth == 0 and (c.isalpha() or c in "@_#") and (i == 0 or not (code[i - 1].isalnum() or code[i - 1] in "_@#.[")):
            m = re.match(r"[@#\w]+", code[i:])
            word = m.group(0).upper()
            if STARTERS.fullmatch(word):
                new = first is not None and prev_word not in ("ON", "UNION", "ALL", "EXCEPT", "INTERSECT", "BY")
                if new and word == "SELECT" and first in ("INSERT", "CREATE", "IF"):
                    new = False
                if new and word == "SET" and first in ("UPDATE", "ALTER"):
                    new = False
                if new:
                    stmts.append(code[start:i])
                    start = i
                    first = word
                elif first is None:
                    first = word
            prev_word = word
            i += len(m.group(0))
            continue
        if not c.isspace():
            if c == ")":
                prev_word = ")"
            elif c not in "(":
                prev_word = c
        i += 1
    stmts.append(code[start:])
    return [s.strip() for s in stmts if s.strip()]


def restore(code, lits):
    def lit(m):
        s = lits[int(m.group(1))]
        if s.lower() in ("true", "false"):
            return "1" if s.lower() == "true" else "0"
        return "'" + s.replace("'", "''") + "'"
    return re.sub("\x01(\\d+)\x01", lit, code)


NOW_SQL = "(strftime('%Y-%m-%d %H:%M:%f','now','localtime'))"


def translate(code):
    """Rewrites one statement (literals taken out) from T-SQL into SQLite."""
    code = re.sub(r"(?:\[?metdab2\]?\s*\.\s*)?\[?dbo\]?\s*\.\s*(?=[\[\w])", "", code, flags=re.I)
    code = re.sub(r"\bsys\s*\.\s*objects\b", "sys_objects", code, flags=re.I)
    code = re.sub(r"@@identity\b", "@__identity", code, flags=re.I)
    code = re.sub(r"\bgetdate\s*\(\s*\)", NOW_SQL, code, flags=re.I)
    code = re.sub(r"\bisnull\s*\(", "ifnull(", code, flags=re.I)
    code = re.sub(r"\blen\s*\(", "length(", code, flags=re.I)
    code = re.sub(r"\bwith\s*\(\s*nolock\s*\)", "", code, flags=re.I)
    code = re.sub(r"^\s*insert\s+(?!into\b)", "INSERT INTO ", code, flags=re.I)
    code = re.sub(r"^\s*delete\s+(?!from\b)", "DELETE FROM ", code, flags=re.I)
    m = re.match(r"(\s*select\s+(?:distinct\s+)?)top\s*\(?\s*(\d+)\s*\)?", code, flags=re.I)
    if m:
        code = m.group(1) + code[m.end():] + " LIMIT " + m.group(2)
    return re.sub(r"@(\w+)", lambda m: "@" + m.group(1).lower(), code)


def split_items(body):
    items, depth, start = [], 0, 0
    for i, c in enumerate(body):
        if c == "(":
            depth += 1
        elif c == ")":
            depth -= 1
        elif c == "," and depth == 0:
            items.append(body[start:i])
            start = i + 1
    items.append(body[start:])
    return [x.strip() for x in items if x.strip()]


def unbracket(name):
    return name.strip().strip("[]\"")


# ---------------------------------------------------------------- the database

class Database:
    """The shared SQLite file, plus what the schema script said that SQLite doesn't keep."""

    def __init__(self, schema_files):
        self.dir = tempfile.mkdtemp(prefix="sqlserver-standin-")
        self.path = os.path.join(self.dir, "metdab2.db")
        self.identity = {}      # table (lower) -> identity column (lower)
        self.bigint_ids = set()  # (table, column) of bigint identities, lower case
        self.fk_names = {}      # constraint name (lower) -> table
        self.decls = {}         # SELECT text -> declared types of its result columns
        conn = self.connect()
        for f in schema_files:
            with open(f, encoding="utf-8-sig") as fh:
                script = fh.read()
            for batch in re.split(r"^\s*GO\s*$", script, flags=re.I | re.M):
                code, lits = tokenize(batch)
                for stmt in split_statements(code):
                    self.run_ddl(conn, stmt, lits)
        conn.close()

    def connect(self):
        conn = sqlite3.connect(self.path, isolation_level=None, timeout=10, check_same_thread=False)
        conn.execute("PRAGMA journal_mode=WAL")
        conn.execute("PRAGMA foreign_keys=ON")
        conn.create_collation("CI", lambda a, b: (a.casefold() > b.casefold()) - (a.casefold() < b.casefold()))
        conn.create_function("object_id", -1, lambda name, *a: self.object_id(conn, name))
        conn.execute("CREATE TEMP VIEW sys_objects AS SELECT name AS object_id, name, 'U' AS type FROM sqlite_master WHERE type='table'")
        return conn

    def object_id(self, conn, name):
        if name is None:
            return None
        name = unbracket(re.sub(r"^.*\.", "", name.strip()))
        row = conn.execute("SELECT name FROM sqlite_master WHERE type='table' AND name=? COLLATE NOCASE", (name,)).fetchone()
        return row[0] if row else None

    def run_ddl(self, conn, stmt, lits):
        word = stmt.split(None, 1)[0].upper()
        if word in ("USE", "SET", "GO") or re.match(r"create\s+database\b", stmt, re.I):
            return
        m = re.match(r"create\s+table\s+([\w\[\]\.]+)\s*\((.*)\)(.*)$", stmt, re.I | re.S)
        if m:
            stmt = self.create_table(unbracket(re.sub(r"^.*\.", "", m.group(1))), m.group(2))
        else:
            m = re.match(r"alter\s+table\s+([\w\[\]\.]+)\s+(?:with\s+(?:no)?check\s+)?add\s+(.*)$", stmt, re.I | re.S)
            if m:  # a constraint added after CREATE TABLE: remake the (still empty) table with it
                table = unbracket(re.sub(r"^.*\.", "", m.group(1)))
                old = conn.execute("SELECT sql FROM sqlite_master WHERE type='table' AND name=? COLLATE NOCASE", (table,)).fetchone()[0]
                extra = self.column_items(table, split_items(m.group(2)), set())
                conn.execute("DROP TABLE [%s]" % table)
                stmt = old[:old.rstrip().rfind(")")] + ", " + ", ".join(extra) + ")"
            elif re.match(r"alter\s+table\b.*\bcheck\s+constraint\b", stmt, re.I | re.S):
                return
            else:
                stmt = translate(stmt)
        conn.execute(restore(stmt, lits))

    def create_table(self, table, body):
        items = split_items(body)
        ids = set()
        for it in items:
            m = re.match(r"([\w\[\]]+)\s+(\w+)\b(.*)$", it, re.S)
            if m and re.search(r"\bidentity\b", m.group(3), re.I):
                ids.add(unbracket(m.group(1)).lower())
                self.identity[table.lower()] = unbracket(m.group(1)).lower()
                if m.group(2).lower() == "bigint":
                    self.bigint_ids.add((table.lower(), unbracket(m.group(1)).lower()))
        return "CREATE TABLE [%s] (%s)" % (table, ", ".join(self.column_items(table, items, ids)))

    def column_items(self, table, items, ids):
        out = []
        for it in items:
            it = re.sub(r"\b(NON)?CLUSTERED\b|\bWITH\s*\([^)]*\)|\bON\s+\[?PRIMARY\]?", "", it, flags=re.I)
            it = re.sub(r"\s+(ASC|DESC)\b", "", it, flags=re.I)
            it = re.sub(r"\bgetdate\s*\(\s*\)", NOW_SQL, it, flags=re.I)
            it = re.sub(r"(?:\[?dbo\]?\s*\.\s*)(?=[\[\w])", "", it, flags=re.I)
            m = re.match(r"constraint\s+([\w\[\]]+)\s+(.*)$", it, re.I | re.S)
            body = m.group(2) if m else it
            if m and re.match(r"foreign\s+key", body, re.I):
                self.fk_names[unbracket(m.group(1)).lower()] = table
            pk = re.match(r"primary\s+key\s*\(([^)]*)\)", body, re.I)
            if pk and {unbracket(c).lower() for c in pk.group(1).split(",")} <= ids:
                continue
            if re.match(r"(constraint|primary|foreign|unique|check)\b", it, re.I):
                out.append(it)
                continue
            c = re.match(r"([\w\[\]]+)\s+(\w+)\s*(\([^)]*\))?(.*)$", it, re.S)
            name, typ, size, rest = c.group(1), c.group(2).lower(), c.group(3) or "", c.group(4)
            if unbracket(name).lower() in ids:
                out.append("%s INTEGER PRIMARY KEY AUTOINCREMENT" % name)
                continue
            if "max" in size.lower():
                size = ""
            rest = re.sub(r"\bcollate\s+\w+", "", rest, flags=re.I)
            if typ in TEXT_TYPES:
                rest = " COLLATE CI" + rest
            out.append("%s %s%s %s" % (name, typ, size, rest.strip()))
        return out


# ---------------------------------------------------------------- TDS values

def read_bvarchar(buf, pos):
    n = buf[pos]
    return buf[pos + 1:pos + 1 + 2 * n].decode("utf-16-le"), pos + 1 + 2 * n


def bvarchar(s):
    b = s.encode("utf-16-le")
    return bytes([len(b) // 2]) + b


def usvarchar(s):
    b = s.encode("utf-16-le")
    return struct.pack("<H", len(b) // 2) + b


def read_plp(buf, pos):
    total = struct.unpack_from("<Q", buf, pos)[0]
    pos += 8
    if total == 0xFFFFFFFFFFFFFFFF:
        return None, pos
    parts = []
    while True:
        n = struct.unpack_from("<I", buf, pos)[0]
        pos += 4
        if n == 0:
            return b"".join(parts), pos
        parts.append(buf[pos:pos + n])
        pos += n


def datetime_from_tds(days, ticks):
    return BASE_DATE + datetime.timedelta(days=days, milliseconds=round(ticks * 10 / 3))


def date_text(d):
    return d.strftime("%Y-%m-%d %H:%M:%S.") + "%03d" % (d.microsecond // 1000)


def parse_date(v):
    if isinstance(v, (int, float)):
        return BASE_DATE + datetime.timedelta(days=v)
    v = v.strip().replace("T", " ")
    for f in ("%Y-%m-%d %H:%M:%S.%f", "%Y-%m-%d %H:%M:%S", "%Y-%m-%d %H:%M", "%Y-%m-%d"):
        try:
            return datetime.datetime.strptime(v, f)
        except ValueError:
            pass
    raise SqlError(241, "Conversion failed when converting date and/or time from character string.")


FIXED = {0x30: 1, 0x32: 1, 0x34: 2, 0x38: 4, 0x3A: 4, 0x3B: 4, 0x3C: 8, 0x3D: 8, 0x3E: 8, 0x7A: 4, 0x7F: 8}


def read_value(buf, pos):
    """Reads a TYPE_INFO and the value after it (an RPC parameter); returns (python value, pos)."""
    t = buf[pos]
    pos += 1
    if t in FIXED:
        size = FIXED[t]
        data = buf[pos:pos + size]
        return number_value(t, data), pos + size
    if t in (0x26, 0x68, 0x6D, 0x6F, 0x6E, 0x24):  # INTN BITN FLTN DATETIMN MONEYN GUID
        pos += 1
        n = buf[pos]
        data = buf[pos + 1:pos + 1 + n]
        pos += 1 + n
        if n == 0:
            return None, pos
        if t == 0x26:
            return int.from_bytes(data, "little", signed=True), pos
        if t == 0x68:
            return data[0] != 0, pos
        if t == 0x6D:
            return struct.unpack("<f" if n == 4 else "<d", data)[0], pos
        if t == 0x6F:
            return number_value(0x3D if n == 8 else 0x3A, data), pos
        if t == 0x6E:
            return number_value(0x3C if n == 8 else 0x7A, data), pos
        return str(uuid.UUID(bytes_le=bytes(data))), pos
    if t in (0x6A, 0x6C):  # DECIMALN NUMERICN
        scale = buf[pos + 2]
        pos += 3
        n = buf[pos]
        data = buf[pos + 1:pos + 1 + n]
        pos += 1 + n
        if n == 0:
            return None, pos
        v = decimal.Decimal(int.from_bytes(data[1:], "little")).scaleb(-scale) * (1 if data[0] else -1)
        return (int(v) if scale == 0 else float(v)), pos
    if t in (0xE7, 0xEF, 0xA7, 0xAF, 0xA5, 0xAD):  # (N)VARCHAR (N)CHAR VARBINARY BINARY
        maxlen = struct.unpack_from("<H", buf, pos)[0]
        pos += 2
        if t not in (0xA5, 0xAD):
            pos += 5
        if maxlen == 0xFFFF:
            data, pos = read_plp(buf, pos)
        else:
            n = struct.unpack_from("<H", buf, pos)[0]
            pos += 2
            data = None if n == 0xFFFF else buf[pos:pos + n]
            pos += 0 if n == 0xFFFF else n
        if data is None or t in (0xA5, 0xAD):
            return (bytes(data) if data is not None else None), pos
        return bytes(data).decode("utf-16-le" if t in (0xE7, 0xEF) else "cp1252"), pos
    if t in (0x63, 0x23, 0x22):  # NTEXT TEXT IMAGE
        pos += 4
        if t != 0x22:
            pos += 5
        n = struct.unpack_from("<i", buf, pos)[0]
        pos += 4
        if n < 0:
            return None, pos
        data = bytes(buf[pos:pos + n])
        pos += n
        return (data if t == 0x22 else data.decode("utf-16-le" if t == 0x63 else "cp1252")), pos
    raise SqlError(8016, "The stand-in does not take parameters of TDS type 0x%02X." % t)


def number_value(t, data):
    if t in (0x30, 0x34, 0x38, 0x7F):
        return int.from_bytes(data, "little", signed=True)
    if t == 0x32:
        return data[0] != 0
    if t == 0x3B:
        return struct.unpack("<f", data)[0]
    if t == 0x3E:
        return struct.unpack("<d", data)[0]
    if t == 0x3D:
        return datetime_from_tds(*struct.unpack("<iI", data))
    if t == 0x3A:
        days, minutes = struct.unpack("<HH", data)
        return BASE_DATE + datetime.timedelta(days=days, minutes=minutes)
    if t == 0x3C:
        hi, lo = struct.unpack("<iI", data)
        return ((hi << 32) | lo) / 10000.0
    return struct.unpack("<i", data)[0] / 10000.0


def to_sqlite(v):
    if isinstance(v, bool):
        return int(v)
    if isinstance(v, datetime.datetime):
        return date_text(v)
    return v


# Column kinds: (TDS type info bytes, value encoder)
def col_kind(decl, values):
    d = (decl or "").lower()
    base = re.match(r"[a-z]*", d).group(0)
    if base in ("int", "integer"):
        return "int"
    if base in ("bigint", "smallint", "tinyint", "bit", "float", "real", "datetime", "date", "smalldatetime",
                "datetime2", "decimal", "numeric", "money"):
        return {"smalldatetime": "datetime", "datetime2": "datetime", "date": "datetime", "numeric": "float",
                "decimal": "float", "money": "float"}.get(base, base)
    if base in TEXT_TYPES:
        return "nvarchar"
    if base in ("varbinary", "binary", "image", "blob"):
        return "varbinary"
    vals = [v for v in values if v is not None]
    if not vals:
        return "nvarchar"
    if all(isinstance(v, int) for v in vals):
        return "int" if all(-2 ** 31 <= v < 2 ** 31 for v in vals) else "bigint"
    if all(isinstance(v, (int, float)) for v in vals):
        return "float"
    if all(isinstance(v, bytes) for v in vals):
        return "varbinary"
    if all(isinstance(v, str) and DATE_RE.match(v) for v in vals):
        return "datetime"
    return "nvarchar"


TYPEINFO = {
    "int": bytes([0x26, 4]), "bigint": bytes([0x26, 8]), "smallint": bytes([0x26, 2]), "tinyint": bytes([0x26, 1]),
    "bit": bytes([0x68, 1]), "float": bytes([0x6D, 8]), "real": bytes([0x6D, 4]), "datetime": bytes([0x6F, 8]),
    "decimal": bytes([0x6A, 17, 38, 0]), "nvarchar": bytes([0xE7, 0xFF, 0xFF]) + COLLATION,
    "varbinary": bytes([0xA5, 0xFF, 0xFF]),
}
INT_SIZE = {"int": 4, "bigint": 8, "smallint": 2, "tinyint": 1}


def plp(b):
    return struct.pack("<QI", len(b), len(b)) + b + b"\0\0\0\0" if b else struct.pack("<QI", 0, 0)


def encode(kind, v):
    if v is None:
        return b"\xff" * 8 if kind in ("nvarchar", "varbinary") else b"\0"
    try:
        if kind in INT_SIZE:
            if isinstance(v, str):
                v = float(v)
            return bytes([INT_SIZE[kind]]) + int(v).to_bytes(INT_SIZE[kind], "little", signed=True)
        if kind == "bit":
            if isinstance(v, str):
                v = v.strip().lower() in ("1", "true")
            return b"\x01" + (b"\x01" if v else b"\x00")
        if kind == "float":
            return b"\x08" + struct.pack("<d", float(v))
        if kind == "real":
            return b"\x04" + struct.pack("<f", float(v))
        if kind == "datetime":
            d = parse_date(v)
            delta = d - BASE_DATE
            ticks = round((delta.seconds * 1000 + delta.microseconds / 1000) * 0.3)
            days = delta.days + ticks // 25920000
            return b"\x08" + struct.pack("<iI", days, ticks % 25920000)
        if kind == "decimal":
            n = int(v)
            return b"\x11" + (b"\x01" if n >= 0 else b"\x00") + abs(n).to_bytes(16, "little")
        if kind == "varbinary":
            return plp(v if isinstance(v, bytes) else str(v).encode())
    except (ValueError, OverflowError, TypeError):
        raise SqlError(245, "Conversion failed when converting the value '%s' to data type %s." % (v, kind))
    if isinstance(v, float) and v == int(v):
        v = int(v)
    return plp(str(v).encode("utf-16-le"))


# ---------------------------------------------------------------- one client connection

class Session(socketserver.BaseRequestHandler):
    def setup(self):
        self.db = self.server.db
        self.conn = None
        self.packet_size = 4096
        self.tran = None
        self.tran_count = 0
        self.last_identity = None

    def handle(self):
        try:
            while True:
                msg = self.read_message()
                if msg is None:
                    return
                typ, status, data = msg
                if status & 0x08 and self.tran:  # connection reset by the pool: an open transaction ends
                    self.rollback()
                if typ == 0x12:
                    self.send(0x04, self.prelogin())
                elif typ == 0x10:
                    self.send(0x04, self.login(data))
                elif typ == 0x01:
                    self.send(0x04, self.batch(data))
                elif typ == 0x03:
                    self.send(0x04, self.rpc(data))
                elif typ == 0x0E:
                    self.send(0x04, self.tm_request(data))
                elif typ == 0x06:
                    self.send(0x04, done(0x20, 0, 0))
                else:
                    self.send(0x04, error_token(SqlError(40000, "Unsupported TDS message 0x%02X" % typ)) + done(2, 0, 0))
        except (ConnectionError, OSError):
            pass
        finally:
            if self.conn is not None:
                if self.tran:
                    self.rollback()
                self.conn.close()

    def read_exact(self, n):
        b = b""
        while len(b) < n:
            chunk = self.request.recv(n - len(b))
            if not chunk:
                return None
            b += chunk
        return b

    def read_message(self):
        data, typ, status = b"", None, 0
        while True:
            head = self.read_exact(8)
            if head is None:
                return None
            t, st, length = struct.unpack(">BBH", head[:4])
            body = self.read_exact(length - 8) if length > 8 else b""
            if body is None:
                return None
            typ, status = t, status | (st & 0x18)
            data += body
            if st & 0x01:
                return typ, status, data

    def send(self, typ, payload):
        room = self.packet_size - 8
        chunks = [payload[i:i + room] for i in range(0, len(payload), room)] or [b""]
        out = b""
        for i, c in enumerate(chunks):
            last = i == len(chunks) - 1
            out += struct.pack(">BBHHBB", typ, 1 if last else 0, len(c) + 8, 52, (i + 1) % 256, 0) + c
        self.request.sendall(out)

    # ---- login
    def prelogin(self):
        opts = [(0, bytes([11, 0, 0x0C, 0x38, 0, 0])), (1, b"\x02"), (2, b"\x00"), (4, b"\x00")]
        off = len(opts) * 5 + 1
        head, body = b"", b""
        for tok, val in opts:
            head += struct.pack(">BHH", tok, off + len(body), len(val))
            body += val
        return head + b"\xff" + body

    def login(self, data):
        size = struct.unpack_from("<I", data, 8)[0]
        ib, cch = struct.unpack_from("<HH", data, 68)
        database = bytes(data[ib:ib + 2 * cch]).decode("utf-16-le") or "metdab2"
        self.conn = self.db.connect()
        new_size = min(max(size, 512), 32767)
        ack = bytes([1]) + bytes([0x74, 0, 0, 4]) + bvarchar("Microsoft SQL Server") + bytes([11, 0, 0x0C, 0x38])
        out = envchange(1, bvarchar(database), bvarchar("master"))
        out += envchange(7, bytes([5]) + COLLATION, b"\0")
        out += envchange(2, bvarchar("us_english"), bvarchar(""))
        out += envchange(4, bvarchar(str(new_size)), bvarchar("4096"))
        out += b"\xad" + struct.pack("<H", len(ack)) + ack + done(0, 0, 0)
        self.packet_size = new_size
        return out

    # ---- transactions
    def begin(self):
        self.conn.execute("BEGIN IMMEDIATE")
        self.tran_count += 1
        self.tran = struct.pack("<Q", 0x1000 + self.tran_count)
        return envchange(8, bytes([8]) + self.tran, b"\0")

    def commit(self):
        old, self.tran = self.tran, None
        self.conn.execute("COMMIT")
        return envchange(9, b"\0", bytes([8]) + old)

    def rollback(self):
        old, self.tran = self.tran, None
        if self.conn.in_transaction:
            self.conn.execute("ROLLBACK")
        return envchange(10, b"\0", bytes([8]) + old)

    def tm_request(self, data):
        pos = struct.unpack_from("<I", data, 0)[0]
        req = struct.unpack_from("<H", data, pos)[0]
        try:
            if req == 5:
                if self.tran:
                    raise SqlError(3902, "A transaction is already open on this connection.")
                return self.begin() + done(0, 0, 0)
            if req in (7, 8):
                if not self.tran:
                    raise SqlError(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.")
                return (self.commit() if req == 7 else self.rollback()) + done(0, 0, 0)
            raise SqlError(40000, "Unsupported transaction request %d" % req)
        except sqlite3.Error as e:
            return error_token(SqlError(3998, str(e))) + done(2, 0, 0)
        except SqlError as e:
            return error_token(e) + done(2, 0, 0)

    # ---- requests
    def batch(self, data):
        pos = struct.unpack_from("<I", data, 0)[0]
        sql = bytes(data[pos:]).decode("utf-16-le")
        return self.execute(sql, {}, proc=False)

    def rpc(self, data):
        pos = struct.unpack_from("<I", data, 0)[0]
        n = struct.unpack_from("<H", data, pos)[0]
        pos += 2
        if n == 0xFFFF:
            proc = struct.unpack_from("<H", data, pos)[0]
            pos += 2
            name = {10: "sp_executesql"}.get(proc, str(proc))
        else:
            name = bytes(data[pos:pos + 2 * n]).decode("utf-16-le")
            pos += 2 * n
        pos += 2
        params = []
        try:
            while pos < len(data) and data[pos] not in (0x80, 0xFF):
                pname, pos = read_bvarchar(data, pos)
                pos += 1
                value, pos = read_value(data, pos)
                params.append((pname, value))
            if name.lower() != "sp_executesql":
                raise SqlError(2812, "Could not find stored procedure '%s'." % name)
        except SqlError as e:
            return error_token(e) + done(2, 0, 0)
        named = {p[0].lstrip("@").lower(): to_sqlite(p[1]) for p in params[2:]}
        return self.execute(params[0][1] if params else "", named, proc=True)

    def execute(self, sql, params, proc):
        out, failed = b"", False
        code, lits = tokenize(sql)
        for stmt in split_statements(code):
            try:
                out += self.statement(stmt, lits, params, proc)
            except (sqlite3.Error, SqlError) as e:
                e = e if isinstance(e, SqlError) else sql_error(e)
                print("error %d: %s\n  in: %s" % (e.number, e, " ".join(restore(stmt, lits).split())), file=sys.stderr, flush=True)
                out += error_token(e)
                out += done(0x02 | 0x01, 0, 0, proc)
                failed = True
                break
        if proc:
            out += b"\x79" + struct.pack("<i", 0) + done(0x02 if failed else 0, 0, 0, proc=2)
        else:
            out += done(0x02 if failed else 0, 0, 0)
        return out

    def statement(self, stmt, lits, params, proc):
        word = stmt.split(None, 1)[0].upper()
        m = re.match(r"alter\s+table\s+([\w\[\]\.]+)\s+(with\s+(no)?check\s+)?(no)?check\s+constraint\s+([\w\[\]]+)", stmt, re.I)
        if m:
            return self.constraint(unbracket(re.sub(r"^.*\.", "", m.group(1))), unbracket(m.group(5)), bool(m.group(4)), proc)
        if word in ("SET", "USE"):
            return done(0x01, 0, 0, proc)
        sql = restore(translate(stmt), lits)
        args = dict(params)
        if "@__identity" in sql:
            args["__identity"] = self.last_identity
        cur = self.conn.cursor()
        cur.execute(sql, args)
        if cur.description is None:
            table = re.match(r"\s*insert\s+into\s+\[?(\w+)", sql, re.I)
            if table and table.group(1).lower() in self.db.identity:
                self.last_identity = cur.lastrowid
            cmd = {"INSERT": 0xC3, "DELETE": 0xC4, "UPDATE": 0xC5}.get(word)
            return done(0x01 | (0x10 if cmd else 0), cmd or 0, max(cur.rowcount, 0), proc)
        rows = cur.fetchall()
        names = [d[0] for d in cur.description]
        decls = self.decltypes(sql, len(names))
        kinds = []
        for i, name in enumerate(names):
            if name == "@__identity":
                kinds.append("decimal")
                names[i] = ""
                continue
            kind = col_kind(decls[i], [r[i] for r in rows])
            if decls[i] == "INTEGER" and kind == "int":
                kind = self.identity_kind(sql, name)
            kinds.append(kind)
        out = b"\x81" + struct.pack("<H", len(names))
        for name, kind in zip(names, kinds):
            out += struct.pack("<IH", 0, 0x09) + TYPEINFO[kind] + bvarchar(name)
        for r in rows:
            out += b"\xd1" + b"".join(encode(k, v) for k, v in zip(kinds, r))
        return out + done(0x01 | 0x10, 0xC1, len(rows), proc)

    def decltypes(self, sql, n):
        """The declared types of the result columns: SQLite keeps them for the columns of a view."""
        types = self.db.decls.get(sql)
        if types is None:
            try:
                self.conn.execute("DROP VIEW IF EXISTS temp.__cols")
                self.conn.execute("CREATE TEMP VIEW __cols AS " + re.sub(r"@\w+", "NULL", sql))
                types = [r[2] for r in self.conn.execute("PRAGMA temp.table_info(__cols)")]
                self.conn.execute("DROP VIEW temp.__cols")
            except sqlite3.Error:
                types = []
            self.db.decls[sql] = types
        return types if len(types) == n else [""] * n

    def identity_kind(self, sql, name):
        for table, col in self.db.bigint_ids:
            if col == name.lower() and re.search(r"\b%s\b" % re.escape(table), sql, re.I):
                return "bigint"
        return "int"

    def constraint(self, table, name, nocheck, proc):
        if name.lower() not in self.db.fk_names:
            raise SqlError(4917, "Constraint '%s' does not exist." % name)
        if nocheck:
            self.conn.execute("PRAGMA defer_foreign_keys=ON")
        else:
            if self.conn.execute("PRAGMA foreign_key_check([%s])" % table).fetchall():
                raise SqlError(547, "The ALTER TABLE statement conflicted with the FOREIGN KEY constraint \"%s\"." % name)
            self.conn.execute("PRAGMA defer_foreign_keys=OFF")
        return done(0x01, 0, 0, proc)


def sql_error(e):
    msg = str(e)
    for key, number in (("UNIQUE", 2627), ("FOREIGN KEY", 547), ("NOT NULL", 515), ("no such table", 208),
                        ("no such column", 207), ("syntax error", 102), ("locked", 1222)):
        if key.lower() in msg.lower():
            return SqlError(number, msg)
    return SqlError(50000, msg)


def envchange(typ, new, old):
    body = bytes([typ]) + new + old
    return b"\xe3" + struct.pack("<H", len(body)) + body


def done(status, curcmd, count, proc=False):
    token = {False: 0xFD, True: 0xFF, 2: 0xFE}[proc]
    return struct.pack("<BHHQ", token, status, curcmd, count)


def error_token(e):
    body = struct.pack("<iBB", e.number, 1, 16) + usvarchar(str(e)) + bvarchar("sqlserver-standin") + bvarchar("") + struct.pack("<i", 1)
    return b"\xaa" + struct.pack("<H", len(body)) + body


class Server(socketserver.ThreadingTCPServer):
    daemon_threads = True
    allow_reuse_address = True


def main():
    ap = argparse.ArgumentParser(description="Stand-in for SQL Server (TDS) on SQLite")
    ap.add_argument("--port", type=int, required=True)
    ap.add_argument("--schema", action="append", help="T-SQL schema script (default: DaMetDac/sql/*.sql)")
    a = ap.parse_args()
    root = os.path.join(os.path.dirname(os.path.abspath(__file__)), "..", "..")
    schema = a.schema or sorted(glob.glob(os.path.join(root, "DaMetDac", "sql", "*.sql")))
    db = Database(schema)
    server = Server(("127.0.0.1", a.port), Session)
    server.db = db
    # Stops on SIGTERM, and when started with a pipe on stdin (as the tests do), once that pipe closes.
    signal.signal(signal.SIGTERM, lambda *a: threading.Thread(target=server.shutdown).start())
    if stat.S_ISFIFO(os.fstat(0).st_mode):
        threading.Thread(target=lambda: (sys.stdin.buffer.read(), server.shutdown()), daemon=True).start()
    print("listening on 127.0.0.1:%d" % server.server_address[1], flush=True)
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass
    finally:
        shutil.rmtree(db.dir, ignore_errors=True)


if __name__ == "__main__":
    main()
