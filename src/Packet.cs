/*
 * Builds a client packet and writes it to a network stream in the framing MyTCPClient reads: a
 * 4-byte size, a 4-byte ID, then the data, where the size counts the ID plus the data. Subclasses
 * supply only the ID, and SetData has to run before Send.
 */
using System;
using System.Text;

abstract class Packet
{
	public class Packet_C2S_Types
	{
		public const uint Enter_Request		= 0x13000001;
	}
	
	public class Packet_S2C_Types
	{
		public const uint Enter_Failed      = 0x31000001;
		public const uint Enter_Succeeded   = 0x31000002;
		public const uint Players_Nearby    = 0x31000004;
	}

	const uint CL2FE = 0x13000000;
	const uint FE2CL = 0x31000000;

    private uint packetID;
	private uint packetSize;
	private Byte[] packetData;

	public abstract uint GetID();

	public Packet ()
	{
		// GetID runs in the base constructor, so an override must not depend on fields its own
		// constructor sets.
		packetID = GetID ();
	}

	public void SetData(Byte[] d, uint dataSize){
		packetData = new Byte[dataSize];
		d.CopyTo (packetData, 0);
		// For example, dataSize 20 gives packetSize 24, and Send then writes 28 bytes.
		packetSize = dataSize + sizeof(uint);
	}

	public void SetData(String s, uint dataSize){
		packetData = new Byte[dataSize];
		UTF8Encoding myUTF8 = new UTF8Encoding ();
        System.Text.Encoder coding = myUTF8.GetEncoder();
        coding.GetBytes(s.ToCharArray(), 0, s.Length, packetData, 0, true);

        packetSize = dataSize + sizeof(uint);
	}

	public void Send(System.Net.Sockets.NetworkStream ns)
	{
		Byte[] clientPacket = new Byte[1024];
		int index = 0;

		//Packet Size
		Buffer.BlockCopy (BitConverter.GetBytes (packetSize), 0, clientPacket, index, sizeof(uint));
		index += sizeof(uint);

		//Packet ID
		Buffer.BlockCopy (BitConverter.GetBytes (packetID), 0, clientPacket, index, sizeof(uint));
		index += sizeof(uint);

		//Packet Data
        Buffer.BlockCopy(packetData, 0, clientPacket, index, (int)packetSize - sizeof(uint));

		ns.Write (clientPacket, 0, (int)packetSize + sizeof(uint));
	}
}
