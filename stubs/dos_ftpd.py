"""Stand-in for a Windows-style FTP server, for trying the program's DOS listing branch.

pyftpdlib with two changes: SYST answers "215 Windows_NT" and LIST sends MS-DOS lines
("12-14-26  01:00AM       <DIR>          name", "12-14-26  01:00AM                 1234 name").
Started with the same options as the real server, for example:
    /usr/bin/python3 stubs/dos_ftpd.py -i 127.0.0.1 -p 2121 -w -d FOLDER -u USER -P PASS
"""
import os
import time

import pyftpdlib.__main__
from pyftpdlib.filesystems import AbstractedFS
from pyftpdlib.handlers import FTPHandler


class DosFS(AbstractedFS):
    def format_list(self, basedir, listing, ignore_err=True):
        for name in listing:
            try:
                st = self.stat(os.path.join(basedir, name))
            except OSError:
                if ignore_err:
                    continue
                raise
            stamp = time.strftime("%m-%d-%y  %I:%M%p", time.localtime(st.st_mtime))
            size = "<DIR>         " if self.isdir(os.path.join(basedir, name)) else "%14d" % st.st_size
            yield ("%s       %s %s\r\n" % (stamp, size, name)).encode("utf8")


class DosHandler(FTPHandler):
    abstracted_fs = DosFS

    def ftp_SYST(self, line):
        self.respond("215 Windows_NT")


pyftpdlib.__main__.FTPHandler = DosHandler
pyftpdlib.__main__.main()
