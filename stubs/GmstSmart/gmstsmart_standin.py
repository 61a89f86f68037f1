#!/usr/bin/env python3
"""Stand-in for the GMSTsmart meter on the network (UDP), for 003 FetcherSocket / SocketDetectionThread / GMSTsmart.

It answers the two requests the program sends, each an XmlFrame datagram
(<XmlFrame length="NNNNNNNNNNNN"><Command value="..."/></XmlFrame>, length = its UTF-8 byte count):
- GMSTBROADCAST on the UDP port: replies "GMSTsmart;<version>" to the sender;
- GETXMLFILE on the "TCP" port (UDP too): replies to the sender with a header datagram "XMLFILE;<n>", n counting
  the header and the data datagrams, then the meter's XML file (read from the data file at each request) in
  chunks of at most 1024 bytes.
Frames that do not parse, whose length does not match, or with other commands get no reply.

Usage: gmstsmart_standin.py --data FILE --udp-port N --tcp-port M [--version 1.0.0] [--address 0.0.0.0]
Prints "ready" on stdout once both ports are bound; runs until killed.
"""
import argparse
import select
import socket
import sys
import time
import xml.etree.ElementTree as ET

CHUNK = 1024
# The PC reads its socket every 10 ms, so the datagrams go out spaced.
GAP = 0.05


def command_of(datagram):
    """The frame's command, or None when the datagram is not a well-formed XmlFrame of its stated length."""
    try:
        root = ET.fromstring(datagram)
    except ET.ParseError:
        return None
    if root.tag != "XmlFrame" or root.get("length") is None:
        return None
    # The sender states the byte count of the whole frame it sends.
    if int(root.get("length")) != len(datagram):
        return None
    command = root.find("Command")
    return None if command is None else command.get("value")


def file_datagrams(path):
    with open(path, "rb") as f:
        data = f.read()
    chunks = [data[i:i + CHUNK] for i in range(0, len(data), CHUNK)]
    header = ("XMLFILE;%d" % (len(chunks) + 1)).encode("ascii")
    return [header] + chunks


def main():
    parser = argparse.ArgumentParser()
    parser.add_argument("--data", required=True)
    parser.add_argument("--udp-port", type=int, required=True)
    parser.add_argument("--tcp-port", type=int, required=True)
    parser.add_argument("--version", default="1.0.0")
    parser.add_argument("--address", default="0.0.0.0")
    args = parser.parse_args()

    search = socket.socket(socket.AF_INET, socket.SOCK_DGRAM)
    search.setsockopt(socket.SOL_SOCKET, socket.SO_BROADCAST, 1)
    search.bind((args.address, args.udp_port))
    transfer = socket.socket(socket.AF_INET, socket.SOCK_DGRAM)
    transfer.bind((args.address, args.tcp_port))
    print("ready", flush=True)

    while True:
        readable, _, _ = select.select([search, transfer], [], [])
        for sock in readable:
            datagram, sender = sock.recvfrom(65535)
            command = command_of(datagram)
            if sock is search and command == "GMSTBROADCAST":
                sock.sendto(("GMSTsmart;" + args.version).encode("ascii"), sender)
            elif sock is transfer and command == "GETXMLFILE":
                for part in file_datagrams(args.data):
                    time.sleep(GAP)
                    sock.sendto(part, sender)
            else:
                print("ignored from %s: %r" % (sender, datagram[:80]), file=sys.stderr, flush=True)


if __name__ == "__main__":
    main()
