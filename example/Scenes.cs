// The scenes that Unity would load from the build: each builder makes the scene's root object with
// its controller, and only the objects that the code needs and that nothing else creates.
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static class Scenes
	{
		public const string First = "SplashScene";

		public static void Register()
		{
			Engine.RegisterScene(First, Splash);
			Engine.RegisterScene("LoginScene", () => Root<LoginController>("LoginScene"));
			Engine.RegisterScene("SelectCard", SelectCard);
			Engine.RegisterScene("HomeScene", Home);
		}

		static GameObject Root<T>(string name) where T : Component
		{
			var root = new GameObject(name);
			root.AddComponent<T>();
			return root;
		}

		static GameObject Child(GameObject parent, string name)
		{
			var child = new GameObject(name);
			child.transform.SetParent(parent.transform, false);
			return child;
		}

		/// <summary>The first scene: the main-thread dispatcher and the persistent receiver, and the
		/// loading slider that runs to 100.</summary>
		static void Splash()
		{
			new GameObject("UnityMainThreadDispatcher").AddComponent<UnityMainThreadDispatcher>();
			new GameObject("_ReceiveThread").AddComponent<ReceiveThread>();
			var root = new GameObject(First);
			Child(root, "sliderLoading").AddComponent<Slider>().maxValue = 100;
			root.AddComponent<SplashViewController>();
		}

		/// <summary>The age gate: nine cards, each a button that picks itself.</summary>
		static void SelectCard()
		{
			var root = new GameObject("SelectCard");
			var select = root.AddComponent<SelectCardController>();
			select.cards = new Image[9];
			for (int i = 0; i < select.cards.Length; i++)
			{
				GameObject card = Child(root, "Card" + (i + 1));
				select.cards[i] = card.AddComponent<Image>();
				card.AddComponent<CardSelectController>();
				card.AddComponent<Button>().onClick.AddListener(select.SelectCard);
			}
		}

		/// <summary>The home screen with its hidden unread badge and its settings panel, whose
		/// toggles report to SettingController.OnToggleChange.</summary>
		static void Home()
		{
			GameObject root = new GameObject("HomeScene");
			Child(root, "UnReadMsg").SetActive(false);
			root.AddComponent<HomeController>();
			GameObject setting = Child(root, "Setting");
			var toggles = new[] { "_swBgMusic", "_swSound", "_swVibrate", "_swInvited" };
			foreach (string name in toggles) Child(setting, name).AddComponent<Toggle>();
			var controller = setting.AddComponent<SettingController>();
			foreach (Toggle toggle in setting.GetComponentsInChildren<Toggle>())
				toggle.onValueChanged.AddListener(on => controller.OnToggleChange(toggle));
		}
	}
}
