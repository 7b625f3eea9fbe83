/// <summary>
/// Login request packet whose ID is the Enter_Request code, using Packet's data and send path as
/// is.
/// </summary>
class Packet_C2S_Login : Packet
{
	public Packet_C2S_Login ()
	{
	}

	public override uint GetID(){ return Packet_C2S_Types.Enter_Request;	}
}
