using UnityEngine;
using Xunit;

public class PPNetworkTests : HostTest
{
	[Fact]
	public void StartInitializesTheNativeLibrary()
	{
		GameObject plugin = Make("Plugin", typeof(PPNetworkPlugin));
		plugin.SendMessage("Start");
		Assert.Equal("0", log.ToString().Trim());
		plugin.SendMessage("Stop");
	}
}
