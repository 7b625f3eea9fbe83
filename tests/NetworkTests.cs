using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// A TcpListener on a free loopback port plays the game's server.
/// </summary>
public abstract class ServerTest : HostTest, IDisposable
{
	protected readonly TcpListener server = new TcpListener(IPAddress.Loopback, 0);
	protected int port => ((IPEndPoint)server.LocalEndpoint).Port;

	protected ServerTest() => server.Start();
	public void Dispose() => server.Stop();

	protected static byte[] Frame(uint id, byte[] data) => BitConverter.GetBytes(data.Length + 4).Concat(BitConverter.GetBytes(id)).Concat(data).ToArray();

	/// <summary>
	/// A player at server position 100, 200, 300, laid out as NetTest's structs are.
	/// </summary>
	protected static byte[] PlayerData(int size, int nameAt, int positionAt, params int[] header)
	{
		byte[] data = new byte[size];
		Buffer.BlockCopy(header, 0, data, 0, header.Length * 4);
		Encoding.UTF8.GetBytes("Other").CopyTo(data, nameAt);
		Buffer.BlockCopy(new[] { 100, 200, 300 }, 0, data, positionAt, 12);
		return data;
	}
}

public class NetTestTests : ServerTest
{
	readonly GameObject player, network;
	readonly NetworkStream connection;
	readonly byte[] login = new byte[28];

	public NetTestTests()
	{
		player = Make("Player");
		player.tag = "Player";
		network = Make("Network", typeof(NetTest));
		NetTest script = (NetTest)network.GetComponent(typeof(NetTest));
		script.playerModel = Make("PlayerModel").transform;
		script.m_port = port;
		network.SendMessage("Start");
		connection = server.AcceptTcpClient().GetStream();
		connection.ReadTimeout = 5000;
		connection.ReadExactly(login);
	}

	void Deliver(byte[] frame, Func<bool> handled)
	{
		connection.Write(frame);
		for (int i = 0; i < 500 && !handled(); i++) {
			Thread.Sleep(5);
			network.SendMessage("Update");
		}
		Assert.True(handled());
	}

	[Fact]
	public void LoginIsSentAndItsAnswerPlacesThePlayer()
	{
		byte[] expected = BitConverter.GetBytes(24).Concat(BitConverter.GetBytes(0x13000001)).Concat(Encoding.UTF8.GetBytes("TestPlayer")).Concat(new byte[10]).ToArray();
		Assert.Equal(expected, login);
		Thread.Sleep(50);
		Assert.False(connection.DataAvailable);

		Deliver(Frame(0x31000002, PlayerData(128, 4, 116, 7)), () => player.transform.position.x != 0);
		AssertNear(new Vector3(-2, 3, 1), player.transform.position);
		Assert.Contains("We are named: Other", log.ToString());
	}

	[Fact]
	public void NearbyPlayersAreClonedFailuresAndUnknownPacketsOnlyLogged()
	{
		Deliver(Frame(0x31000004, PlayerData(88, 8, 76, 1, 7)), () => GameObject.scene.Count == 4);
		GameObject clone = GameObject.scene[3];
		Assert.Equal("PlayerModel(Clone)", clone.name);
		AssertNear(new Vector3(-2, 3, 1), clone.transform.position);

		Deliver(Frame(0x31000001, BitConverter.GetBytes((short)5)), () => log.ToString().Contains("Enter_Failed.  Reason: 5"));
		Deliver(Frame(0x31000099, new byte[4]), () => log.ToString().Contains("Unknown packet: " + 0x31000099));
		Assert.Equal(4, GameObject.scene.Count);
		AssertNear(Vector3.zero, player.transform.position);

		network.SendMessage("OnApplicationQuit");
		Assert.Equal(0, connection.Read(new byte[1]));
	}
}

public class MyTCPClientTests : ServerTest
{
	readonly MyTCPClient client = new MyTCPClient();
	readonly NetworkStream stream;
	readonly byte[] frame = Frame(0x31000002, new byte[] { 1, 2, 3, 4, 5 });
	uint size, id;
	byte[] data;

	public MyTCPClientTests()
	{
		client.Connect(IPAddress.Loopback, port);
		stream = server.AcceptTcpClient().GetStream();
	}

	bool Receive(byte[] bytes)
	{
		stream.Write(bytes);
		SpinWait.SpinUntil(() => client.Available >= bytes.Length, 5000);
		return client.PacketAvailable(ref size, ref id, ref data);
	}

	[Fact]
	public void APacketSplitOverTwoReadsComesBackWhole()
	{
		Assert.False(Receive(frame[..6]));
		Assert.True(Receive(frame[6..]));
		Assert.Equal((5u, 0x31000002u), (size, id));
		Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, data);
	}

	[Fact]
	public void TwoPacketsInOneReadComeBackOneACallWithoutMoreData()
	{
		Assert.True(Receive(frame.Concat(Frame(0x31000004, new byte[] { 9 })).ToArray()));
		Assert.True(client.PacketAvailable(ref size, ref id, ref data));
		Assert.Equal((1u, 0x31000004u), (size, id));
		Assert.False(client.PacketAvailable(ref size, ref id, ref data));
	}

	[Fact]
	public void ABadSizeDiscardsWhatWasBuffered()
	{
		foreach (int bad in new[] { 3, 1021 }) {
			Assert.False(Receive(BitConverter.GetBytes(bad).Concat(new byte[4]).ToArray()));
			Assert.True(Receive(frame));
			Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, data);
		}
	}
}
