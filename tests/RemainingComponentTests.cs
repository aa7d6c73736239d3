/*
 * Checks components outside the card games by stepping the engine frame by frame. The network test
 * drives the GUI through Terminal and starts a second copy of the program as a child process, fed
 * commands on standard input. The other test checks the pixels Corners writes and the widths
 * FixChat gives its paddings. Engine.Reset runs at the start and end of each test so engine state
 * does not carry over to the next test.
 */
using System.Diagnostics;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[Collection("game")]
public class RemainingComponentTests
{
	static void Frames(int count) { for (int i = 0; i < count; i++) Engine.Step(); }

	/// <summary>The network scene as the program builds it: the menu and the frame time; Start
	/// Server spawns the player and hides the menu; a second program started alongside lists this
	/// host on Refresh Hosts and joins it.</summary>
	[Fact]
	public void NetworkSceneStartsAServerThatASecondProgramFindsAndJoins()
	{
		Engine.Reset();
		Scenes.Register();
		SceneManager.LoadScene("Network");
		Frames(200);
		Assert.Contains("GUI [Start Server]", Terminal.Show());
		Assert.Contains("GUI [Refresh Hosts]", Terminal.Show());
		// 1000 ms over 30 frames is 33.3 ms per frame.
		Assert.Contains("GUI 33.3 ms (30 fps)", Terminal.Show());
		Terminal.Click("Start Server");
		Frames(2);
		Assert.Single(Engine.Roots().Where(r => r.name == "playerPrefab(Clone)"));
		Assert.DoesNotContain("GUI [Start Server]", Terminal.Show());

		var second = Process.Start(new ProcessStartInfo("dotnet", typeof(Program).Assembly.Location + " --scene Network --no-server")
			{ RedirectStandardInput = true, RedirectStandardOutput = true });
		second.StandardInput.Write("wait 1\nclick Refresh Hosts\nwait 1\nshow\nclick melvavik\nwait 1\nshow\n");
		second.StandardInput.Close();
		// Reading all of the output before WaitForExit keeps the child from blocking on a full
		// output pipe.
		string screen = second.StandardOutput.ReadToEnd();
		second.WaitForExit();
		Assert.Contains("GUI [melvavik]", screen);
		Assert.Contains("playerPrefab(Clone)", screen);
		Engine.Reset();
	}

	[Fact]
	public void CornersRoundTheGraphicAndFixChatSizesItsPaddings()
	{
		Engine.Reset();
		var box = new GameObject("Box");
		((RectTransform)box.transform).sizeDelta = new Vector2(100, 100);
		box.AddComponent<Image>();
		var corners = box.AddComponent<Corners>();
		corners.top_left = corners.top_right = corners.bot_left = corners.bot_right = 20;
		Frames(1);
		Texture2D texture = box.GetComponent<Image>().sprite.texture;
		Assert.Equal(Color.clear.a, texture.GetPixel(0, 99).a);
		Assert.Equal(Color.clear.a, texture.GetPixel(99, 0).a);
		Assert.Equal(1f, texture.GetPixel(50, 50).a);
		// (10,85) lies 11.2 from the top-left arc's centre at (20,80), inside the radius of 20, so
		// it stays opaque.
		Assert.Equal(1f, texture.GetPixel(10, 85).a);
		// A 4-wide, 2-high source cut to a disc around its middle keeps its shape.
		var wide = new Texture2D(4, 2);
		for (int x = 0; x < 4; x++) for (int y = 0; y < 2; y++) wide.SetPixel(x, y, Color.white);
		Texture2D disc = Corners.CalculateTexture(2, 4, 1.5f, 1.5f, 0.5f, wide);
		Assert.Equal((4, 2), (disc.width, disc.height));
		Assert.Equal(1f, disc.GetPixel(2, 1).a);
		// The corner alpha is compared to three decimal places, so a tiny residue at the edge
		// still passes.
		Assert.Equal(Color.clear.a, disc.GetPixel(0, 0).a, 3);

		var chat = new GameObject("Chat").AddComponent<FixChat>();
		((RectTransform)chat.textChat.transform).sizeDelta = new Vector2(310, 40);
		Frames(1);
		Assert.Equal(10f, chat.paddingLeft.GetComponent<LayoutElement>().preferredWidth, 3);
		Assert.Equal(10f, chat.paddingRight.GetComponent<LayoutElement>().preferredWidth, 3);
		Engine.Reset();
	}
}
