using UnityEngine;
using Xunit;

public class FootstepTests : HostTest
{
	[Fact]
	public void FeetForwardTheirTriggersToThePlayersHandler()
	{
		GameObject player = Make("Player", typeof(FootstepTriggerHandlers));
		player.tag = "Player";
		GameObject feet = Make("Feet", typeof(Collider), typeof(StickySurface));
		feet.transform.parent = player.transform;
		Collider platform = (Collider)Make("Platform", typeof(Collider)).GetComponent(typeof(Collider));

		feet.SendMessage("OnTriggerEnter", platform);
		Assert.Equal("Collision", log.ToString().Trim());
		feet.SendMessage("OnTriggerEnter", feet.GetComponent(typeof(Collider)));
		player.transform.parent = platform.transform;
		feet.SendMessage("OnTriggerExit", platform);
		Assert.Null(player.transform.parent);
		Assert.Equal("Collision", log.ToString().Trim());

		player.SendMessage("OnCollisionEnter", new Collision { contacts = new[] {
			new ContactPoint { point = new Vector3(1, 0, 0), normal = new Vector3(0, 1, 0) },
			new ContactPoint { point = new Vector3(0, 0, 2), normal = new Vector3(1, 0, 0) },
		} });
		string[] rays = log.ToString().Trim().Split('\n')[1..];
		Assert.Equal(2, rays.Length);
		Assert.StartsWith("DrawRay (1.00, 0.00, 0.00) (0.00, 100.00, 0.00)", rays[0]);
		Assert.StartsWith("DrawRay (0.00, 0.00, 2.00) (100.00, 0.00, 0.00)", rays[1]);
	}
}
