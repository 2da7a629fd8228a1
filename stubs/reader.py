#!/usr/bin/env python3
"""Stand-in for the Bluetooth module and the tag reader, for tests and trials: no device can be
attached here. It opens a pseudo-terminal, links it to --link (default /dev/ttyUSB0) and answers
as the module and, once connected, as the reader, by the protocol that Serialreader speaks.
The reader's memory comes from RECORDS: one record a line, 16 hex digits, the 8 bytes in the
order that ReadRecord returns them, the first at address 0, the next at 8; the rest reads 0xFF.
Nothing is written back to the file. Mono needs stubs/ptyserial.so preloaded to open the pty.
Usage: python3 stubs/reader.py [--link PATH] [--device ADDRESS]... RECORDS"""
import argparse, functools, operator, os, pty, select, signal, sys, time, tty

MEMORY_SIZE = 0x1000000  # a 3-byte address space


def read_command(master):
    """Commands have no terminator: takes what arrives until the line is quiet for 30 ms."""
    select.select([master], [], [])
    command = b""
    while select.select([master], [], [], 0.03)[0]:
        command += os.read(master, 256)
    return command


def xor(data):
    return functools.reduce(operator.xor, data, 0)


def main():
    parser = argparse.ArgumentParser()
    parser.add_argument("--link", default="/dev/ttyUSB0")
    parser.add_argument("--device", action="append")
    parser.add_argument("records")
    args = parser.parse_args()
    devices = args.device or ["A4C138F0B2D1", "A4C138F0B2D2"]
    memory = bytearray(b"\xff") * MEMORY_SIZE
    with open(args.records) as f:
        data = bytes.fromhex("".join(line.strip() for line in f))
    memory[:len(data)] = data

    master, slave = pty.openpty()  # the slave stays open, so the pty lives on between clients
    tty.setraw(slave)
    if os.path.lexists(args.link):
        os.remove(args.link)
    os.symlink(os.ttyname(slave), args.link)
    signal.signal(signal.SIGTERM, lambda *_: sys.exit(0))
    connected = False
    try:
        while True:
            command = read_command(master)
            reply = b""
            if command == b"AT":
                reply = b"OK+LOST" if connected else b"OK"
                connected = False
            elif command == b"AT+DISC?":
                reply = b"OK+DISCS" + b"".join(b"OK+DISC:" + d.encode() for d in devices) + b"OK+DISCE"
            elif command.startswith(b"AT+CONN"):
                index = command[7:].decode(errors="replace")
                connected = index.isdigit() and int(index) < len(devices)
                reply = b"OK+CONN" + (index.encode() if connected else b"F")
            elif (connected and len(command) == 7 and command[0] == 0x02 and command[6] == 0x03
                  and xor(command[1:5]) == command[5]):
                if command[1] == 0x01:
                    address = int.from_bytes(command[2:5], "big")
                    record = bytes(memory[address:address + 8])
                    reply = b"\x02" + record + bytes([xor(record)]) + b"\x03"
                elif command[1:5] == b"\x10\x00\x00\x00":
                    time.sleep(0.5)
                    memory = bytearray(b"\xff") * MEMORY_SIZE
                    reply = b"\x02\x00\x00\x03"
            os.write(master, reply)
    except KeyboardInterrupt:
        pass
    finally:
        os.remove(args.link)


if __name__ == "__main__":
    main()
