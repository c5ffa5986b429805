/*
 * Provides two network helpers. Ping reports whether an ICMP echo to an address succeeded.
 * SendWOLPacket broadcasts a Wake-on-LAN magic packet built from a MAC string and returns the
 * number of bytes sent, or 0 on any failure.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace FTPContentDistributor.Model
{
    class DeliverUtil
    {
        public DeliverUtil()
        {
        }

        /// <summary>
        /// ping 
        /// </summary>
        public bool Ping(string ip, int timeout = 1000)
        {
            bool ret = false;
            using System.Net.NetworkInformation.Ping sender = new System.Net.NetworkInformation.Ping();
            // Exceptions thrown by Send are not caught here and reach the caller.
            System.Net.NetworkInformation.PingReply reply = sender.Send(ip, timeout);
            if (reply.Status == System.Net.NetworkInformation.IPStatus.Success)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// SendWOLPacket
        /// </summary>
        public int SendWOLPacket(string MAC)
        {
            int ret = 0;

            // The MAC must start with 12 hex digits and have no separators. For example,
            // "001122334455" gives bytes 00 11 22 33 44 55. A dashed form such as "00-11-22..."
            // fails when it parses "-1" and returns 0 through the catch, and any characters after
            // the first 12 are ignored.
            if (string.IsNullOrEmpty(MAC) || MAC.Length < 12)
            {
                return 0;
            }

            try
            {
                // Broadcast a WOL packet to the discard port, 9. Broadcast must be allowed before
                // the socket is connected to the broadcast address.
                using UdpClient udpClient = new UdpClient();
                udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
                udpClient.Connect(IPAddress.Broadcast, 9);
                int i = 0;
                // The magic packet is 6 bytes of 0xFF followed by 16 copies of the 6-byte MAC,
                // which is 102 bytes. The remaining 98 bytes stay zero but are still sent.
                byte[] sendBytes = new byte[200];

                // Build WOL packet
                for (int c = 0; c < 6; c += 1)
                {
                    sendBytes[i++] = 255;
                }

                int iPos = 0;
                byte[] MACBytes = new byte[6];
                for (int c = 0; c < 6; c++)
                {
                    MACBytes[c] = byte.Parse(MAC.Substring(iPos, 2), System.Globalization.NumberStyles.HexNumber);
                    iPos += 2;
                }

                iPos = 0;
                for (int c = 0; c < 16; c += 1)
                {
                    for (int j = 0; j < 6; j += 1)
                    {
                        sendBytes[i++] = MACBytes[j];
                    }
                }
                // On success this returns 200, the full buffer length.
                ret = udpClient.Send(sendBytes, 200);
            }
            catch (Exception e)
            {
                string msg = e.Message;
                ret = 0;
            }
            return ret;
        }
    }
}
