#!/usr/bin/env python3
# Stand-in for the POP3 and SMTP servers of GalveVia/class_Mail2.cs (int_POP3 :149, class_Send_SMTP :423)
# and GalveVia/Script_HM.cs (class_Mail :364, class_Send_SMTP :806, SmtpClient sends). Plain TCP on
# 127.0.0.1 only, one mailbox kept in STORE, one file per message (*.eml, bytes kept as received, e.g.
# ISO-2022-JP); a test may also drop *.eml files there itself.
#   POP3: USER, PASS, STAT, LIST [n], RETR n, DELE n (removed at QUIT), RSET, NOOP, QUIT
#   SMTP: EHLO/HELO (advertises AUTH CRAM-MD5 LOGIN PLAIN), AUTH, MAIL FROM, RCPT TO, DATA, RSET, NOOP,
#         QUIT; AUTH is checked against USER/PASSWORD but not required; each DATA becomes a file in STORE
# Start:  python3 stubs/mail/mailstub.py STORE POP3_PORT SMTP_PORT USER PASSWORD
# (port 0 picks a free port; the first line printed gives the ports in use). Stop it with Ctrl-C / SIGTERM.
import base64, hmac, os, re, socketserver, sys, threading, time

STORE, USER, PASSWORD = None, None, None
counter = iter(range(1, 1 << 62))


def messages():
    return sorted(n for n in os.listdir(STORE) if n.endswith('.eml'))


def load(name):
    with open(os.path.join(STORE, name), 'rb') as f:
        return re.sub(rb'\r?\n', b'\r\n', f.read())


class Session(socketserver.StreamRequestHandler):
    def send(self, line):
        self.wfile.write(line.encode() + b'\r\n')

    def command(self):
        line = self.rfile.readline()
        if not line:
            return None, ''
        verb, _, arg = line.decode('latin-1').rstrip('\r\n').partition(' ')
        return verb.upper(), arg


class Pop3(Session):
    def handle(self):
        self.send('+OK POP3 stub ready')
        user, box, deleted = None, None, set()
        while True:
            verb, arg = self.command()
            if verb in (None, 'QUIT'):
                break
            if box is None:
                if verb == 'USER':
                    user = arg
                    self.send('+OK')
                elif verb == 'PASS' and user == USER and arg == PASSWORD:
                    box = messages()
                    self.send('+OK %d messages' % len(box))
                else:
                    self.send('-ERR authentication required' if verb != 'PASS' else '-ERR authentication failed')
                continue
            n = int(arg) if arg.strip().isdigit() else 0
            valid = 1 <= n <= len(box) and n not in deleted
            live = [(i, len(load(box[i - 1]))) for i in range(1, len(box) + 1) if i not in deleted]
            if verb == 'STAT':
                self.send('+OK %d %d' % (len(live), sum(s for _, s in live)))
            elif verb == 'LIST' and not arg:
                self.wfile.write(('+OK %d messages\r\n' % len(live) + ''.join('%d %d\r\n' % m for m in live) + '.\r\n').encode())
            elif verb in ('LIST', 'RETR', 'DELE') and not valid:
                self.send('-ERR no such message')
            elif verb == 'LIST':
                self.send('+OK %d %d' % (n, len(load(box[n - 1]))))
            elif verb == 'RETR':
                data = load(box[n - 1])
                body = re.sub(rb'(?m)^\.', b'..', data)
                self.wfile.write(b'+OK %d octets\r\n' % len(data) + body + (b'' if body.endswith(b'\r\n') else b'\r\n') + b'.\r\n')
            elif verb == 'DELE':
                deleted.add(n)
                self.send('+OK message %d deleted' % n)
            elif verb == 'RSET':
                deleted.clear()
                self.send('+OK')
            elif verb == 'NOOP':
                self.send('+OK')
            else:
                self.send('-ERR unknown command')
        if box is not None and verb == 'QUIT':
            for n in deleted:
                try:
                    os.remove(os.path.join(STORE, box[n - 1]))
                except FileNotFoundError:
                    pass
        if verb:
            self.send('+OK bye')


class Smtp(Session):
    def b64line(self):
        return base64.b64decode(self.rfile.readline().strip())

    def auth(self, arg):
        mech, _, first = arg.partition(' ')
        mech = mech.upper()
        if mech == 'PLAIN':
            if not first:
                self.send('334 ')
            parts = (base64.b64decode(first) if first else self.b64line()).split(b'\0')
            return len(parts) == 3 and parts[1].decode() == USER and parts[2].decode() == PASSWORD
        if mech == 'LOGIN':
            if not first:
                self.send('334 ' + base64.b64encode(b'Username:').decode())
            name = base64.b64decode(first) if first else self.b64line()
            self.send('334 ' + base64.b64encode(b'Password:').decode())
            return name.decode() == USER and self.b64line().decode() == PASSWORD
        if mech == 'CRAM-MD5':
            challenge = ('<%d.%d@127.0.0.1>' % (os.getpid(), time.time_ns())).encode()
            self.send('334 ' + base64.b64encode(challenge).decode())
            name, _, digest = self.b64line().decode().rpartition(' ')
            return name == USER and hmac.compare_digest(digest, hmac.new(PASSWORD.encode(), challenge, 'md5').hexdigest())
        raise ValueError(mech)

    def handle(self):
        self.send('220 127.0.0.1 ESMTP stub ready')
        sender, recipients = None, []
        while True:
            verb, arg = self.command()
            if verb is None:
                return
            if verb == 'EHLO':
                self.wfile.write(b'250-127.0.0.1\r\n250-AUTH CRAM-MD5 LOGIN PLAIN\r\n250 8BITMIME\r\n')
            elif verb == 'HELO':
                self.send('250 127.0.0.1')
            elif verb == 'AUTH':
                try:
                    self.send('235 2.7.0 Authentication successful' if self.auth(arg) else '535 5.7.8 Authentication failed')
                except ValueError:
                    self.send('504 5.5.4 Unrecognized authentication type')
                except Exception:
                    self.send('501 5.5.2 Cannot decode response')
            elif verb == 'MAIL' and arg.upper().startswith('FROM:'):
                sender, recipients = arg[5:].strip(), []
                self.send('250 2.1.0 OK')
            elif verb == 'RCPT' and arg.upper().startswith('TO:'):
                if sender is None:
                    self.send('503 5.5.1 MAIL first')
                else:
                    recipients.append(arg[3:].strip())
                    self.send('250 2.1.5 OK')
            elif verb == 'DATA':
                if not recipients:
                    self.send('503 5.5.1 RCPT first')
                    continue
                self.send('354 End data with <CR><LF>.<CR><LF>')
                lines = []
                while True:
                    line = self.rfile.readline()
                    if not line or line.rstrip(b'\r\n') == b'.':
                        break
                    lines.append(line[1:] if line.startswith(b'.') else line)
                if not line:
                    return
                name = '%d.%d.%d.eml' % (time.time_ns(), os.getpid(), next(counter))
                tmp = os.path.join(STORE, '.' + name + '.tmp')
                with open(tmp, 'wb') as f:
                    f.write(b''.join(lines))
                os.replace(tmp, os.path.join(STORE, name))
                sender, recipients = None, []
                self.send('250 2.0.0 OK queued as ' + name)
            elif verb == 'RSET':
                sender, recipients = None, []
                self.send('250 2.0.0 OK')
            elif verb == 'NOOP':
                self.send('250 2.0.0 OK')
            elif verb == 'QUIT':
                self.send('221 2.0.0 Bye')
                return
            else:
                self.send('502 5.5.2 Command not recognized')


class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True


if __name__ == '__main__':
    if len(sys.argv) != 6:
        sys.exit('usage: mailstub.py STORE POP3_PORT SMTP_PORT USER PASSWORD')
    STORE, USER, PASSWORD = sys.argv[1], sys.argv[4], sys.argv[5]
    os.makedirs(STORE, exist_ok=True)
    servers = [Server(('127.0.0.1', int(sys.argv[2])), Pop3), Server(('127.0.0.1', int(sys.argv[3])), Smtp)]
    print('POP3 127.0.0.1:%d SMTP 127.0.0.1:%d STORE %s' % (servers[0].server_address[1], servers[1].server_address[1], STORE), flush=True)
    for s in servers:
        threading.Thread(target=s.serve_forever, daemon=True).start()
    try:
        threading.Event().wait()
    except KeyboardInterrupt:
        pass
