# Stand-in for SQL Server: a TDS server on 127.0.0.1:1433 that answers what Mono's SqlClient
# sends for the HR service, running src/App_Data/TESTDB.sql on SQLite.
import re, socketserver, sqlite3
from struct import pack, unpack

COLLATION = b'\x09\x04\xd0\x00\x34'
db = sqlite3.connect(':memory:', check_same_thread=False, isolation_level=None)
procedures = {}


def text(s, size='<H', unit=1):
    data = s.encode('utf-16le')
    return pack(size, len(data) // unit) + data


def answer(kind, data):
    data = data[unpack('<I', data[:4])[0]:]  # past ALL_HEADERS
    sql, params, end = data.decode('utf-16le'), {}, 0xFD
    if kind == 3:  # RPC: sp_executesql by id or a procedure by name, then NVARCHAR parameters
        n = 0 if data[:2] == b'\xff\xff' else unpack('<H', data[:2])[0]
        sql, i, values, end = data[2:2 + 2 * n].decode('utf-16le'), 4 + 2 * n if n else 6, [], 0xFE
        while i < len(data):
            name, i = data[i + 1:i + 1 + 2 * data[i]].decode('utf-16le'), i + 2 * data[i] + 12
            size = unpack('<H', data[i - 2:i])[0]
            values.append((name[1:], None if size == 0xFFFF else data[i:i + size].decode('utf-16le')))
            i += size % 0xFFFF
        if not sql:
            sql, values = values[0][1], values[2:]
        params = dict(values)
    cursor, count, out = db.cursor(), 0, b''
    for statement in procedures.get(sql, sql).split(';'):
        if statement.strip():
            cursor.execute(re.sub(r'(?i)^\s*delete\s+(?!from\b)', 'DELETE FROM ', statement), params)
            count += max(cursor.rowcount, 0)
    if cursor.description:
        rows = cursor.fetchall()
        count = len(rows)
        out = b'\x81' + pack('<H', len(cursor.description)) + b''.join(
            b'\0\0\0\0\x01\0\xe7\x40\x1f' + COLLATION + text(c[0], 'B', 2) for c in cursor.description)
        for row in rows:
            out += b'\xd1' + b''.join(b'\xff\xff' if v is None else text(str(v)) for v in row)
    return out + pack('<BHHQ', end, 0x10, 0, count)


class Connection(socketserver.StreamRequestHandler):
    def handle(self):
        while True:
            data, last = b'', 0
            while not last:
                header = self.rfile.read(8)
                if len(header) < 8:
                    return
                kind, last = header[0], header[1] & 1
                data += self.rfile.read(unpack('>H', header[2:4])[0] - 8)
            if kind == 0x12:  # PRELOGIN: version, encryption not supported
                out = b'\0\0\x0b\0\x06\x01\0\x11\0\x01\xff' + bytes(6) + b'\x02'
            elif kind == 0x10:  # LOGIN7: collation, LOGINACK for TDS 7.4, DONE
                out = (b'\xe3\x08\0\x07\x05' + COLLATION + b'\0\xad\x16\0\x01\x74\0\0\x04' + text('SQLite', 'B', 2)
                       + bytes(4) + b'\xfd' + bytes(12))
            else:
                out = answer(kind, data)
            for i in range(0, len(out), 4088):
                part = out[i:i + 4088]
                self.wfile.write(pack('>BBHHBB', 4, i + 4088 >= len(out), len(part) + 8, 0, 1, 0) + part)


for batch in re.split(r'(?im)^\s*GO\s*$', open('src/App_Data/TESTDB.sql').read()):
    procedure = re.match(r'(?is)\s*CREATE\s+PROC\w*\s+(\S+).*?\bAS\b(.*)', batch)
    if procedure:
        procedures[procedure[1]] = procedure[2]
    elif batch.strip():
        db.executescript(batch.replace('int IDENTITY', 'INTEGER'))
socketserver.ThreadingTCPServer.allow_reuse_address = True
socketserver.ThreadingTCPServer(('127.0.0.1', 1433), Connection).serve_forever()
