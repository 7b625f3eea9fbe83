using System.Net.Sockets;
using UnityEngine;
using System;

/// <summary>
/// Gathers stream bytes into a 1024-byte buffer across calls and hands back one complete packet at
/// a time.
/// </summary>
public class MyTCPClient : TcpClient
{
    /// <summary>
    /// Holds a partial packet between calls; incomingPacketCurrentSize counts its valid bytes.
    /// </summary>
    private Byte[] incomingPacket = new Byte[1024];
    private uint incomingPacketCurrentSize = 0;

	public bool IsActive()
	{
		return this.Active;
	}

    // Currently based off the connected TCPClient, looking for any data (Bytes) waiting for reading through the NetworkStream
    public bool PacketAvailable(ref uint packetSize, ref uint packetID, ref Byte[] packetData)
    {
		// Active is TcpClient's protected flag, set once connected.
		if(!Active) return false;
		
		packetSize = 0;
		
		NetworkStream ns = this.GetStream();

        if (ns.CanRead)
        {
            Byte[] receivePacket = new Byte[1024];
            int numberOfBytesRead = 0;

            // Runs while the stream has data, and also for a whole packet that an earlier read left
            // in the buffer, which is then returned without waiting for more data.
            while (ns.DataAvailable || (incomingPacketCurrentSize >= sizeof(uint) && incomingPacketCurrentSize >= BitConverter.ToUInt32(incomingPacket, 0) + sizeof(uint)))
            {
                // Reads no more than the free space, so the buffer never overflows.
                int freeSpace = incomingPacket.Length - (int)incomingPacketCurrentSize;
                numberOfBytesRead = ns.DataAvailable ? ns.Read(receivePacket, 0, Math.Min(receivePacket.Length, freeSpace)) : 0;
                Debug.Log("Number of bytes read: " + numberOfBytesRead);

                if (numberOfBytesRead > 0)
                {
                    Array.Copy(receivePacket, 0, incomingPacket, incomingPacketCurrentSize, numberOfBytesRead);
                    incomingPacketCurrentSize += (uint)numberOfBytesRead;
                }

                if (incomingPacketCurrentSize >= sizeof(uint)) // indicated that 4bytes received at a minimum
                {
                    packetSize = BitConverter.ToUInt32(incomingPacket, 0);
                    Debug.Log("Packet Size: " + packetSize);

                    // the size covers the packet ID and data, and the whole packet has to fit the receive buffer
                    if (packetSize < sizeof(uint) || packetSize > incomingPacket.Length - sizeof(uint))
                    {
                        Debug.Log("Invalid packet size: " + packetSize);
                        // Discards all buffered bytes, and the next bytes read are treated as the
                        // start of a packet.
                        incomingPacketCurrentSize = 0;
                        packetSize = 0;
                        return false;
                    }
                }

                if (incomingPacketCurrentSize >= sizeof(uint) * 2)
                {
                    packetID = BitConverter.ToUInt32(incomingPacket, sizeof(uint));
                    Debug.Log("Packet ID: " + packetID);
                }

                // Evaluates if we have received data == to the entire packet
                if (incomingPacketCurrentSize >= packetSize + sizeof(uint))
                {
                    // Data is size minus 4 bytes, starting after the size and ID. Example: size 24
                    // copies 20 bytes from offset 8.
                    packetData = new Byte[packetSize - sizeof(uint)];
                    Array.Copy(incomingPacket, sizeof(uint) * 2, packetData, 0, packetSize - sizeof(uint) * 1);

                    uint remainingSize = incomingPacketCurrentSize - (packetSize + sizeof(uint));

                    if (remainingSize > 0) // experimental: part of the next packet in is in here too...
                    {
                        // Copies through a temporary so the bytes after this packet move to the
                        // front.
                        Byte[] tempPacket = new Byte[1024];
                        incomingPacket.CopyTo(tempPacket, 0);
                        Array.Copy(tempPacket, packetSize + sizeof(uint), incomingPacket, 0, remainingSize);
                    }

                    // reset the current size...
                    incomingPacketCurrentSize = remainingSize;
                    // On success packetSize holds the data length only, without the ID.
                    packetSize = (packetSize - sizeof(uint));

                    return true; // full packet done!
                }

            }

            return false; // still doesn't have all bytes, so we can't return true
        }
        else
            return false; // still doesn't have all bytes, so we can't return true
    }
}
