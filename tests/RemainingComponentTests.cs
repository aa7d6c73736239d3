using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("game")]
public class RemainingComponentTests
{
	static void Frames(int count) { for (int i = 0; i < count; i++) Engine.Step(); }

	[Fact]
	public void NetworkManagerStartsAndRegistersAServerThenAnotherPeerFindsAndJoinsIt()
	{
		Engine.Reset();
		new GameObject("Network").AddComponent<NetworkManager>();
		Frames(2);
		Assert.Contains("GUI [Start Server]", Terminal.Show());
		Terminal.Click("Start Server");
		Frames(2);
		Assert.True(Network.isServer);
		Assert.Single(Engine.Roots().Where(r => r.name == "playerPrefab(Clone)"));
		Assert.DoesNotContain("GUI [Start Server]", Terminal.Show());

		Network.Disconnect();
		Frames(1);
		Terminal.Click("Refresh Hosts");
		Frames(3);
		Assert.Contains("GUI [melvavik]", Terminal.Show());
		Terminal.Click("melvavik");
		Frames(2);
		Assert.True(Network.isClient);
		Assert.Equal(2, Engine.Roots().Count(r => r.name == "playerPrefab(Clone)"));
		Engine.Reset();
	}

	[Fact]
	public void FpsDisplayShowsTheFrameTimeAndRate()
	{
		Engine.Reset();
		new GameObject("Fps").AddComponent<FPSDisplay>();
		Frames(200);
		Assert.Contains("GUI 33.3 ms (30 fps)", Terminal.Show());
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
		Assert.Equal(1f, texture.GetPixel(10, 85).a);

		var chat = new GameObject("Chat").AddComponent<FixChat>();
		((RectTransform)chat.textChat.transform).sizeDelta = new Vector2(310, 40);
		Frames(1);
		Assert.Equal(10f, chat.paddingLeft.GetComponent<LayoutElement>().preferredWidth, 3);
		Assert.Equal(10f, chat.paddingRight.GetComponent<LayoutElement>().preferredWidth, 3);
		Engine.Reset();
	}
}
