using System.IO;
using System.Net;
using System.Net.Sockets;
using RedeemStandIn;
using UnityEngine;
using Xunit;

public class RedeemTests
{
	// A support code redeemed through the scene's CodeRedeemController, against the stand-in server on a free local port,
	// grants its pilot, coins and tickets once; the same code again is refused as already claimed.
	[Fact]
	public void ASupportCodeGrantsOnceAndIsRefusedTheSecondTime()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		string codes = Path.GetTempFileName();
		File.WriteAllText(codes, "TESTCODE goodguy_dog 300 4\n");
		RedeemServer server = new RedeemServer(port, codes);
		Program.settings["customerSupportURL"] = "http://localhost:" + port + "/redeem";
		try
		{
			GameScene.Boot();
			CodeRedeemController redeem = Object.FindObjectOfType<CodeRedeemController>();
			int wallet = EconomyController.playerWallet(), tickets = EconomyController.playerGoldenTickets();

			redeem.redeemCustomerSupportCode("TESTCODE");
			EngineLoop.RunSeconds(1f);
			Assert.True(HostInput.press("RedeemSuccessBack"));
			Assert.True(EconomyController.itemIsUnlocked("goodguy_dog"));
			Assert.Equal(wallet + 300, EconomyController.playerWallet());
			Assert.Equal(tickets + 4, EconomyController.playerGoldenTickets());

			redeem.redeemCustomerSupportCode("TESTCODE");
			EngineLoop.RunSeconds(1f);
			Assert.True(HostInput.press("RedeemAlreadyClaimedBack"));
			Assert.Equal(wallet + 300, EconomyController.playerWallet());
		}
		finally
		{
			Program.settings.Remove("customerSupportURL");
			server.Stop();
			File.Delete(codes);
		}
	}
}
