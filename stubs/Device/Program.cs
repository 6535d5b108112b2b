// Stand-in for the network switching device, which these machines lack; not the device itself.
// It binds UDP on the port given as its argument and answers each datagram, to its sender, with
// the command text up to the NUL byte.
using System;
using System.Net;
using System.Net.Sockets;

var udp = new UdpClient(int.Parse(args[0]));
while (true)
{
    var sender = new IPEndPoint(IPAddress.Any, 0);
    byte[] data = udp.Receive(ref sender);
    int end = Array.IndexOf(data, (byte)0);
    udp.Send(data, end < 0 ? data.Length : end, sender);
}
