/*
 * Connects to the server at start, sends a login request, then polls the TCP client every frame
 * and passes each complete packet to HandlePacket, which switches on the packet ID. Login and
 * nearby-player payloads are copied into unmanaged memory and read back as the structs below, so
 * their field layout has to match the server's bytes. Integer server positions are scaled and
 * reordered into Unity axes before the local player is moved or a clone of playerModel is spawned.
 * The connection is closed on quit.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;
using System.Collections;

public class NetTest : MonoBehaviour {
    public Transform playerModel;
    MyTCPClient tcpClient = new MyTCPClient();
	public string m_IPAddress = "127.0.0.1";
	public int m_port = 23100;
	
#region explicit structures required to write to TCP socket byte stream, preserving varying sizes in structures
	public struct ItemInfo {
		public int nID;
	};

	public struct NanoInfo {
		public int nID;
		public int nStamina;
	};

	public struct PowerInfo {
        public int nAttack;
        public int nDefense;
        public int nAccuracy;
        public int nDodge;
        public int nCritical;
	};
	
	const int kSizeOfPCName = 20;
	const int kSizeOfNanoCarryingSlot = 4;
	
	public struct S2C_LoginOK
	{
		public int serverID;
		public S2C_PCLoadData playerInfo;
	};

	/// <summary>
	/// Field order and types set the byte layout PtrToStructure reads, so reordering or retyping a
	/// field shifts every field after it.
	/// </summary>
	public struct S2C_PCLoadData
	{
		/// <summary>
		/// Marshalled as a fixed-length inline string of kSizeOfPCName characters, not as a
		/// pointer.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = kSizeOfPCName)]
		public string strName;
		
		public short iGender;
		public short ihair;
		public short iSkin;
		public short iDress;
		
		public int iHP;
		
		public short iLevel;
		public short iClass;
		
		public PowerInfo	PowerBase;
		
		public short iStatus;
		
		public int iConditionGood;
		public int iConditionBad;
		
		public ItemInfo Weapon;
		public ItemInfo Armor;
		
		/// <summary>
		/// Marshalled as exactly kSizeOfNanoCarryingSlot inline entries.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = kSizeOfNanoCarryingSlot)]
		public NanoInfo[] NanoCarrying;
		public short iNanoUsingSlot;
		
		public short iMapNum;
		
		public int iX;
		public int iY;
		public int iZ;
	};

	public struct S2C_PlayerInfo
	{
		public int serverID;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = kSizeOfPCName)]
		public string strName;
		
		public short iGender;		
		public short ihair;
		public short iSkin;		
		short iDress;
		public int iHP;
		
		public short iLevel;
		public short iClass;
		
		public short iStatus;
		
		public int iConditionGood;
		public int iConditionBad;
		
		public ItemInfo Weapon;
		public ItemInfo Armor;
		
		public NanoInfo NanoUsing;
		
		public short iMapNum;
		public int iX;
		public int iY;
		public int iZ;
	};
	
	public struct S2C_Players_Nearby
	{
		int iPCCnt;
		
		/// <summary>
		/// SizeConst 1 means only the first nearby player in a packet is read, whatever iPCCnt
		/// holds.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=1)]
		public S2C_PlayerInfo[] playerInfo;
	};
	
#endregion
	/*
 	 * PUBLIC METHODS
 	 */
	
	// Construction...
	
	public void Start()
	{
		try {
			Debug.Log ("Opening Connection...");
			// Disables Nagle batching so small packets such as the login request go out without
			// delay.
			tcpClient.NoDelay = true;
			
			try {
				tcpClient.Connect(m_IPAddress, m_port);
			}
			catch (Exception ex)
			{
				Debug.Log ("Connection Failed.  Reason: " + ex);
				// After a failed connect nothing is sent; Update keeps polling, and
				// PacketAvailable returns false while the client is not active.
				return;
			}
			Debug.Log ("Connection Successful.");

			// write out test userenter packet
			Packet_C2S_Login packet_C2S_Login = new Packet_C2S_Login();
			// sizeof(uint) * 5 gives a 20-byte name field, matching kSizeOfPCName; the name's
			// UTF-8 bytes must fit in it.
			packet_C2S_Login.SetData("TestPlayer", sizeof(uint) * 5);
			packet_C2S_Login.Send(tcpClient.GetStream());
		}
		catch (Exception ex) {
			// Catches failures after connecting, such as a write error during Send.
			Debug.Log ("Error [ " + ex.StackTrace + "]");
		}
	}
	
	public void Update()
	{
        Byte[] packetDataBytes;
        uint packetSize = 0, packetID = 0;
        packetDataBytes = null;
		
		// At most one packet is handled per frame, and packetSize comes back as the data length
		// without the ID.
		if(tcpClient.PacketAvailable(ref packetSize, ref packetID, ref packetDataBytes))
		{
            // If we have a packet queued that has been read from the NetworkStream, invoke the handler for that packet, 
            // based on the packetID
            HandlePacket(packetID, packetSize, packetDataBytes);
		}
	}

    // packetID: uint a certain number to inidicate a specific packet
    // packetSize: uint size of the packet data
    // packetData: Byte[] the actual default data that represents a server/client packet 
    bool HandlePacket( uint packetID, uint packetSize, Byte[] packetData )
	{
		switch(packetID)
		{
			case Packet.Packet_S2C_Types.Enter_Failed:
			{
                // The error code is the payload's first two bytes.
                short errorCode = BitConverter.ToInt16(packetData, 0);
				Debug.Log("Enter_Failed.  Reason: " + errorCode);
				break;
			}
			
			case Packet.Packet_S2C_Types.Enter_Succeeded:
			{
                // Packet Setup
                Byte[] structBytes = new Byte[Math.Max((int)packetSize, Marshal.SizeOf(typeof(S2C_LoginOK)))];
                // structBytes is at least the struct's marshalled size, so PtrToStructure never
                // reads past the allocation; a shorter payload leaves the trailing fields zero.
                Array.Copy(packetData, structBytes, (int)packetSize);
                IntPtr unmanagedPacket = Marshal.AllocHGlobal(structBytes.Length);
                Marshal.Copy(structBytes, 0, unmanagedPacket, structBytes.Length);
                
                // copy the raw bytes into unmanaged memory and read them back as the struct
                S2C_LoginOK enter_succeeded = (S2C_LoginOK)Marshal.PtrToStructure(unmanagedPacket, typeof(S2C_LoginOK));
				// The struct has been copied out by now, so the unmanaged block can be released.
				Marshal.FreeHGlobal(unmanagedPacket);
				
                float x, y, z;
                float xTemp;

                x = enter_succeeded.playerInfo.iX;
                // Each coordinate is divided by 100, so a server value of 250 becomes 2.5.
                x /= 100.0f;
                y = enter_succeeded.playerInfo.iY;
                y /= 100.0f;
                z = enter_succeeded.playerInfo.iZ;
                z /= 100.0f;

				// Unity x is the server's negated y, Unity y its z and Unity z its x; server (250,
				// 100, -50) lands at (-1, -0.5, 2.5).
				xTemp = z;
				z = x;
				x = -y;
				y = xTemp;

                GameObject player = GameObject.FindWithTag("Player");
                player.transform.position = new Vector3( x, y, z);

                Debug.Log("We are named: " + enter_succeeded.playerInfo.strName );

                Debug.Log("We are located at (" + x + ", " + y + ", " + z + ")");
                
                break;
			}
		
			case Packet.Packet_S2C_Types.Players_Nearby:
			{
                // Packet Setup
                Byte[] structBytes = new Byte[Math.Max((int)packetSize, Marshal.SizeOf(typeof(S2C_Players_Nearby)))];
                Array.Copy(packetData, structBytes, (int)packetSize);
                IntPtr unmanagedPacket = Marshal.AllocHGlobal(structBytes.Length);
                Marshal.Copy(structBytes, 0, unmanagedPacket, structBytes.Length);

                S2C_Players_Nearby players_nearby_packet = (S2C_Players_Nearby)Marshal.PtrToStructure(unmanagedPacket, typeof(S2C_Players_Nearby));
				Marshal.FreeHGlobal(unmanagedPacket);

                float x, y, z;
                float xTemp;

                x = players_nearby_packet.playerInfo[0].iX;
                x /= 100.0f;
                y = players_nearby_packet.playerInfo[0].iY;
                y /= 100.0f;
                z = players_nearby_packet.playerInfo[0].iZ;
                z /= 100.0f;

				// Same scaling and axis reorder as the login position.
				xTemp = z;
				z = x;
				x = -y;
				y = xTemp;

                // Create a new clone of the original prefab, position it, and using...
                UnityEngine.Object playerClone = Instantiate(playerModel, new Vector3(x, y, z), Quaternion.identity);

                // ... put it in a managed hashtable for world query operations; a player sent again
                // is looked up as the newest clone.
                playerTable[players_nearby_packet.playerInfo[0].serverID] = playerClone;

                Debug.Log("New player named : " + players_nearby_packet.playerInfo[0].strName);

                Debug.Log("He is located at (" + x + ", " + y + ", " + z + ")");
				
                break;
			}
						
			default:
			{
				// Unhandled IDs are logged and reported as false; handled ones fall through to
				// true.
				Debug.Log( "Unknown packet: " + packetID );
				return false;
			}
		}
		return true;
	}
	
	// Use this for destruction cleanup.
	public void OnApplicationQuit()
	{
		// Only a client that is still active is closed.
		if(tcpClient.IsActive() == true)
		{
			Debug.Log ("Closing Connection...");
			tcpClient.Close ();
		}
	}

    /// <summary>
    /// Keys are boxed int serverIDs, so a lookup must use an int key; a uint or short with the same
    /// value won't match.
    /// </summary>
    System.Collections.Hashtable playerTable = new System.Collections.Hashtable();
}
