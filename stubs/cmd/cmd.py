#!/usr/bin/env python3
# Stand-in for cmd.exe (the program finds it through %ComSpec%): carries out `cmd /c <line>` for the
# three lines that str_CommandExecute sends (ZalleVel/frm_FileRegEnv_DeleteRecovery.cs:115,116,183):
#   dir /s "<path>" >> "<file>"     recursive listing (folders, files with date and size, totals)
#   tree /f "<path>" >> "<file>"    folder tree with the files
#   reg save <HKLM key> "<file>"    writes the key tree of Mono's registry ($MONO_REGISTRY_PATH, else
#                                   /etc/mono/registry; HKLM lives in <root>/LocalMachine/<key path in
#                                   lower case>/values.xml) as .reg-style text; exit 1, nothing written,
#                                   when the key is absent or the user is not root (Windows: not admin)
# `>` / `>>` redirect standard output. A path is found as Mono 6.8 finds it: as written when that exists
# (Mono keeps a relative `C:\…` as one name in the working folder), else `\` becomes `/` (MONO_IOMAP=all)
# and a drive letter is dropped. Output is UTF-8 text. Use: export ComSpec=<repo>/stubs/cmd/cmd.py
import os, re, sys, time, shutil, base64, struct
import xml.etree.ElementTree as ET


def unix(p):
    if os.path.exists(p):
        return p
    p = p.replace('\\', '/')
    return p[2:] if re.match(r'[A-Za-z]:', p) else p


def stamp(path):
    return time.strftime('%Y/%m/%d  %H:%M', time.localtime(os.stat(path).st_mtime))


def switch(a):
    # /s, /f, /a:d … are switches; a Unix path such as /tmp/x is not
    return re.fullmatch(r'/[A-Za-z?](:.*)?', a) is not None


def dir_cmd(args, out):
    paths = [a for a in args if not switch(a)] or ['.']
    recursive = any(a.lower() == '/s' for a in args)
    root = paths[0]
    if not os.path.exists(unix(root)):
        print('File Not Found', file=sys.stderr)
        return 1
    files = dirs = size = 0
    todo = [(root.rstrip('\\/') or root, unix(root))]
    while todo:
        shown, real = todo.pop(0)
        names = sorted(os.listdir(real), key=str.lower)
        subs = [n for n in names if os.path.isdir(os.path.join(real, n))]
        out.write(' Directory of %s\n\n' % shown)
        out.write('%s    <DIR>          .\n%s    <DIR>          ..\n' % (stamp(real), stamp(os.path.join(real, '..'))))
        n = total = 0
        for name in names:
            full = os.path.join(real, name)
            if name in subs:
                out.write('%s    <DIR>          %s\n' % (stamp(full), name))
            else:
                n += 1
                total += os.path.getsize(full)
                out.write('%s %17s %s\n' % (stamp(full), '{:,}'.format(os.path.getsize(full)), name))
        out.write('%16d File(s) %14s bytes\n\n' % (n, '{:,}'.format(total)))
        files, dirs, size = files + n, dirs + len(subs) + 2, size + total
        if recursive:
            todo[0:0] = [(shown + '\\' + s, os.path.join(real, s)) for s in subs]
    if recursive:
        out.write('     Total Files Listed:\n%16d File(s) %14s bytes\n' % (files, '{:,}'.format(size)))
    out.write('%16d Dir(s) %15s bytes free\n' % (dirs, '{:,}'.format(shutil.disk_usage(unix(root)).free)))
    return 0


def tree_cmd(args, out):
    paths = [a for a in args if not switch(a)] or ['.']
    with_files = any(a.lower() == '/f' for a in args)
    root = paths[0]
    if not os.path.isdir(unix(root)):
        print('Invalid path - %s' % root, file=sys.stderr)
        return 1
    out.write('Folder PATH listing\n%s\n' % root)

    def walk(real, prefix):
        names = sorted(os.listdir(real), key=str.lower)
        subs = [n for n in names if os.path.isdir(os.path.join(real, n))]
        if with_files:
            files = [n for n in names if n not in subs]
            bar = '│   ' if subs else '    '
            for f in files:
                out.write(prefix + bar + f + '\n')
            if files:
                out.write(prefix + bar + '\n')
        for i, s in enumerate(subs):
            last = i == len(subs) - 1
            out.write(prefix + ('└───' if last else '├───') + s + '\n')
            walk(os.path.join(real, s), prefix + ('    ' if last else '│   '))
        return subs

    if not walk(unix(root), ''):
        out.write('No subfolders exist \n\n')
    return 0


def hexbytes(b):
    return ','.join('%02x' % c for c in b)


def reg_value(v):
    name, kind, text = v.get('name'), v.get('type'), v.text or ''
    quote = lambda s: '"%s"' % s.replace('\\', '\\\\').replace('"', '\\"')
    head = '@' if name == '' else quote(name)
    if kind == 'string':
        return head + '=' + quote(text)
    if kind == 'int':
        return head + '=dword:%08x' % (int(text) & 0xffffffff)
    if kind == 'qword':
        return head + '=hex(b):' + hexbytes(struct.pack('<q', int(text)))
    if kind == 'bytearray':
        return head + '=hex:' + hexbytes(base64.b64decode(text))
    if kind == 'expand':
        return head + '=hex(2):' + hexbytes((text + '\0').encode('utf-16-le'))
    if kind == 'string-array':
        return head + '=hex(7):' + hexbytes(''.join((s.text or '') + '\0' for s in v).encode('utf-16-le') + b'\0\0')
    return None


def find_key(base, rest):
    # Mono passes an unquoted argument through g_shell_parse_argv, which eats its backslashes:
    # HKEY_LOCAL_MACHINE\SOFTWARE\NEC arrives as HKEY_LOCAL_MACHINESOFTWARENEC. The key is then
    # found by matching the stored key names against the run-together text.
    if not rest:
        return base
    for d in sorted(os.listdir(base), key=len, reverse=True):
        if os.path.isdir(os.path.join(base, d)) and rest.startswith(d):
            found = find_key(os.path.join(base, d), rest[len(d):])
            if found:
                return found
    return None


def reg_cmd(args, out):
    if len(args) < 3 or args[0].lower() != 'save':
        print('ERROR: Invalid syntax.', file=sys.stderr)
        return 1
    if os.geteuid() != 0:
        print('ERROR: A required privilege is not held by the client.', file=sys.stderr)
        return 1
    key, target = args[1], unix(args[2])
    hive = os.path.join(os.environ.get('MONO_REGISTRY_PATH') or '/etc/mono/registry', 'LocalMachine')
    first, _, sub = key.partition('\\')
    path = None
    if first.upper() in ('HKEY_LOCAL_MACHINE', 'HKLM'):
        path = os.path.join(hive, sub.replace('\\', '/').lower())
    elif key.upper().startswith('HKEY_LOCAL_MACHINE') and os.path.isdir(hive):
        path = find_key(hive, key[len('HKEY_LOCAL_MACHINE'):].lower())
    if not path or not os.path.isdir(path):
        print('ERROR: The system was unable to find the specified registry key or value.', file=sys.stderr)
        return 1
    name = 'HKEY_LOCAL_MACHINE\\' + os.path.relpath(path, hive).replace('/', '\\')
    lines = ['Windows Registry Editor Version 5.00', '']
    for d, subs, _ in os.walk(path):
        subs.sort()
        lines.append('[%s]' % (name + '\\' + os.path.relpath(d, path).replace('/', '\\') if d != path else name))
        xml = os.path.join(d, 'values.xml')
        if os.path.exists(xml) and os.path.getsize(xml):
            lines += [s for s in map(reg_value, ET.parse(xml).getroot().iter('value')) if s]
        lines.append('')
    with open(target, 'w', encoding='utf-8') as f:
        f.write('\n'.join(lines) + '\n')
    out.write('The operation completed successfully.\n')
    return 0


def main(argv):
    if len(argv) < 2 or argv[0].lower() != '/c':
        print('usage: cmd.py /c <command line>', file=sys.stderr)
        return 1
    # Under Mono the line arrives split into arguments with the quotes removed; a caller giving the
    # whole line as one argument gets it split here the way cmd.exe does.
    tokens = argv[1:]
    if len(tokens) == 1:
        tokens = [t.replace('"', '') for t in re.findall(r'(?:"[^"]*"|[^\s"])+', tokens[0])]
    out, mode = sys.stdout, None
    for i, t in enumerate(tokens):
        if t.startswith('>'):
            mode = 'a' if t.startswith('>>') else 'w'
            target = t.lstrip('>') or tokens[i + 1]
            tokens = tokens[:i]
            break
    if mode:
        try:
            out = open(unix(target), mode, encoding='utf-8')
        except OSError:
            print('The system cannot find the path specified.', file=sys.stderr)
            return 1
    commands = {'dir': dir_cmd, 'tree': tree_cmd, 'reg': reg_cmd}
    command = commands.get(tokens[0].lower()) if tokens else None
    if command is None:
        print("'%s' is not recognized as an internal or external command." % (tokens[0] if tokens else ''), file=sys.stderr)
        return 1
    try:
        return command(tokens[1:], out)
    finally:
        if out is not sys.stdout:
            out.close()


if __name__ == '__main__':
    sys.exit(main(sys.argv[1:]))
