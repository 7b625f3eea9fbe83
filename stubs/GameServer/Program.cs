// A stand-in for the game's server, which is not in the project and can't be had: it seats players at
// spawn positions and tells the others of each newcomer, with the packets that NetTest reads.
//   dotnet run --project stubs/GameServer -- PORT X,Y,Z [X,Y,Z ...]
// Each X,Y,Z is one seat, a spawn position in server units (hundredths).
using System.Net;
using System.Net.Sockets;
using System.Text;

const uint EnterRequest = 0x13000001, EnterFailed = 0x31000001, EnterSucceeded = 0x31000002, PlayersNearby = 0x31000004;
const short NoSeatFree = 1;

int port = int.Parse(args[0]);
int[][] seats = args.Skip(1).Select(seat => seat.Split(',').Select(int.Parse).ToArray()).ToArray();
// The player in each seat, null where the seat is free.
var players = new Player[seats.Length];
int lastServerID = 0;

var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"Game server stand-in on 127.0.0.1:{port}, {seats.Length} seats");
while (true) {
	NetworkStream stream = listener.AcceptTcpClient().GetStream();
	new Thread(() => Serve(stream)).Start();
}

// Reads the packets as Packet.Send frames them: a size that covers the ID and the data, the ID, the data.
void Serve(NetworkStream stream)
{
	Player me = null;
	try {
		while (true) {
			byte[] header = new byte[8];
			stream.ReadExactly(header);
			byte[] data = new byte[BitConverter.ToInt32(header, 0) - 4];
			stream.ReadExactly(data);
			if (BitConverter.ToUInt32(header, 4) != EnterRequest || me != null)
				continue;
			string name = Encoding.UTF8.GetString(data.TakeWhile(b => b != 0).ToArray());
			lock (players) {
				int seat = Array.IndexOf(players, null);
				if (seat < 0) {
					Send(stream, EnterFailed, BitConverter.GetBytes(NoSeatFree));
					Console.WriteLine($"Refused {name}: no seat free");
					continue;
				}
				me = players[seat] = new Player(stream, ++lastServerID, name, seats[seat]);
				Send(stream, EnterSucceeded, me.Layout(128, 0, 4, 116));
				foreach (Player other in players.Where(p => p != null && p != me))
					Send(other.stream, PlayersNearby, me.Layout(88, 4, 8, 76, count: 1));
				Console.WriteLine($"Login: {name} as {me.serverID} in seat {seat} at {string.Join(",", seats[seat])}");
			}
		}
	}
	catch (IOException) {
	}
	lock (players) {
		if (me != null) {
			players[Array.IndexOf(players, me)] = null;
			Console.WriteLine($"Leave: {me.name} ({me.serverID})");
		}
	}
	stream.Close();
}

static void Send(NetworkStream stream, uint id, byte[] data) =>
	stream.Write(BitConverter.GetBytes(data.Length + 4).Concat(BitConverter.GetBytes(id)).Concat(data).ToArray());

record Player(NetworkStream stream, int serverID, string name, int[] position)
{
	// Laid out as the marshaller lays out NetTest's structs; the fields not named stay zero.
	public byte[] Layout(int size, int idAt, int nameAt, int positionAt, int count = 0)
	{
		byte[] data = new byte[size];
		BitConverter.GetBytes(count).CopyTo(data, 0);
		BitConverter.GetBytes(serverID).CopyTo(data, idAt);
		byte[] nameBytes = Encoding.UTF8.GetBytes(name);
		// 20 bytes for the name, the last kept zero
		Array.Copy(nameBytes, 0, data, nameAt, Math.Min(nameBytes.Length, 19));
		for (int i = 0; i < 3; i++)
			BitConverter.GetBytes(position[i]).CopyTo(data, positionAt + 4 * i);
		return data;
	}
}
