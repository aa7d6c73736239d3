// The scenes that Unity would load from the build: each builder makes the scene's root object with
// its controller, and only the objects that the code needs and that nothing else creates.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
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
			Engine.RegisterScene("RoomScene", Room);
			Engine.RegisterScene("Profile", () => Root<ProfileControll>("Profile"));
			Engine.RegisterScene("TopScene", Top);
			Engine.RegisterScene("LuckySpinScene", LuckySpin);
			Engine.RegisterScene("TienLen", () => Table<PlayTienLenController>("TienLen", 4));
			Engine.RegisterScene("SamLoc", () => Table<SamLocController>("SamLoc", 4));
			Engine.RegisterScene("Phom", Phom);
			Engine.RegisterScene("Poker", Poker);
			Engine.RegisterScene("Lieng", Lieng);
			Engine.RegisterScene("XiTo", XiTo);
			Engine.RegisterScene("BaCay", BaCay);
			Engine.RegisterScene("XocDia", () => XocDia("XocDia"));
			Engine.RegisterScene("Tai Xiu", TaiXiu);
			Engine.RegisterScene("BauCua", () => XocDia("BauCua"));
			Engine.RegisterScene("Network", NetworkScene);
			Engine.RegisterPrefab("Prefabs/PopupShop", Shop);
			Engine.RegisterPrefab("Prefabs/Popup", root =>
			{
				DialogManager confirm = Popup(root);
				confirm.btn2.onClick.AddListener(confirm.CloseAction);
			});
			Engine.RegisterPrefab("Prefabs/NotificationOutGame", root => Popup(root));
			Engine.RegisterPrefab("Prefabs/PopupChangePassword", root => Popup(root).gameObject.AddComponent<ChangePassController>());
			Engine.RegisterPrefab("Prefabs/PopupEditProfile", root => Popup(root).gameObject.AddComponent<EditProfileController>());
			Engine.RegisterPrefab("Prefabs/PopupCard", root => Popup(root).gameObject.AddComponent<MoneyController>());
			Engine.RegisterPrefab("Prefabs/PopupUserProfile", UserProfile);
			Engine.RegisterPrefab("Prefabs/PopupSetting", root => Settings(Popup(root).gameObject));
			Engine.RegisterSheet("Image/xito", "icon_text_upbo", "icon_text_theo", "icon_text_to", "icon_text_xembai", "icon_text_tohet", "icon_text_bao", "icon_text_fold");
			Engine.RegisterPrefab("prefab/money_text", MoneyText);
			foreach (int seats in new[] { 4, 6, 8 })
				Engine.RegisterPrefab("UI/Zenrorio/Table" + seats + "Player", cell => TableCell(cell, seats));
		}

		/// <summary>Sets a serialized field, as the scene file does.</summary>
		static void Set(Component component, string field, object value)
		{
			component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
		}

		static GameObject Button(GameObject parent, string name, UnityAction onClick)
		{
			GameObject button = Child(parent, name);
			button.AddComponent<Image>();
			button.AddComponent<Button>().onClick.AddListener(onClick);
			return button;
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
		/// loading slider that runs to 100 with its percentage.</summary>
		static void Splash()
		{
			new GameObject("UnityMainThreadDispatcher").AddComponent<UnityMainThreadDispatcher>();
			new GameObject("_ReceiveThread").AddComponent<ReceiveThread>();
			var root = new GameObject(First);
			GameObject slider = Child(root, "sliderLoading");
			slider.AddComponent<Slider>().maxValue = 100;
			GameObject percent = Child(slider, "txtPercentLoading");
			percent.AddComponent<Text>();
			var listen = percent.AddComponent<ListenSliderValueChange>();
			Object.DestroyImmediate(listen.sliderGameobject);
			listen.sliderGameobject = slider;
			root.AddComponent<SplashViewController>();
		}

		/// <summary>The scene of the network menu (NetworkManager, its player a blank placeholder
		/// prefab) and the frame time (FPSDisplay).</summary>
		static void NetworkScene()
		{
			var root = new GameObject("Network");
			var manager = root.AddComponent<NetworkManager>();
			Object.DestroyImmediate(manager.playerPrefab);
			manager.playerPrefab = Resources.Load<GameObject>("playerPrefab");
			root.AddComponent<FPSDisplay>();
		}

		/// <summary>A popup prefab: the canvas and its Dialog with DialogManager, whose text and
		/// buttons the wiring makes; btnClose closes it.</summary>
		static DialogManager Popup(GameObject root)
		{
			GameObject dialog = Child(root, "Dialog");
			root.AddComponent<CanvasManager>().Dialog = dialog;
			var manager = dialog.AddComponent<DialogManager>();
			manager.btnClose.onClick.AddListener(manager.CloseAction);
			return manager;
		}

		/// <summary>A player's profile popup: its friend button, and the kick button that the code
		/// shows to a table's owner.</summary>
		static void UserProfile(GameObject root)
		{
			var profile = Popup(root).gameObject.AddComponent<ProfileCompoment>();
			profile.btnKetBan.AddComponent<Button>().onClick.AddListener(profile.AddFriends);
			profile.btnKick.AddComponent<Button>().onClick.AddListener(profile.KickPlayer);
			profile.btnKick.SetActive(false);
		}

		/// <summary>The settings panel: four toggles that report to SettingController.OnToggleChange.</summary>
		static void Settings(GameObject panel)
		{
			foreach (string name in new[] { "_swBgMusic", "_swSound", "_swVibrate", "_swInvited" }) Child(panel, name).AddComponent<Toggle>();
			var controller = panel.AddComponent<SettingController>();
			foreach (Toggle toggle in panel.GetComponentsInChildren<Toggle>())
				toggle.onValueChanged.AddListener(on => controller.OnToggleChange(toggle));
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

		/// <summary>The home screen with its hidden unread badge, the game buttons (SelectGame by
		/// name), the lucky spin button, the settings panel and the music that goes on to the next
		/// scenes.</summary>
		static void Home()
		{
			new GameObject("BgMusic");
			GameObject root = new GameObject("HomeScene");
			Child(root, "UnReadMsg").SetActive(false);
			var home = root.AddComponent<HomeController>();
			GameObject games = Child(root, "Games");
			foreach (string name in new[] { "TLMN", "TLMNDL", "SAM", "XITO", "XOCDIA", "LIENG", "BAUCUA", "3CAY", "POKER", "PHOM" })
				Button(games, name, home.SelectGame);
			Child(root, "vongquay").AddComponent<ButtonController>();
			Settings(Child(root, "Setting"));
		}
	

		/// <summary>The table list with its three stake tabs.</summary>
		static void Room()
		{
			var root = new GameObject("RoomScene");
			var room = root.AddComponent<RoomController>();
			Set(room, "BtnTypes", new[] { "BtnTapSu", "BtnDaiGia", "BtnVip" }.Select(name => Button(root, name, room.SelectType)).ToArray());
		}

		/// <summary>A table row with one dot a seat.</summary>
		static void TableCell(GameObject cell, int seats)
		{
			cell.AddComponent<Button>();
			Image[] dots = Enumerable.Range(1, seats).Select(i =>
			{
				GameObject dot = Child(cell, "Seat" + i);
				dot.SetActive(false);
				return dot.AddComponent<Image>();
			}).ToArray();
			Set(cell.AddComponent<TableCellItemController>(), "ListImgPlayer", dots);
		}

		/// <summary>The ranking with its money and level tabs.</summary>
		static void Top()
		{
			var root = new GameObject("TopScene");
			var top = root.AddComponent<TopController>();
			Set(top, "BtnTypes", new[] { "TopDaiGia", "TopLevel" }.Select(name => Button(root, name, top.SelectType)).ToArray());
		}

		/// <summary>The lucky spin: the controller's object is tagged "BG", the wheel turns for three
		/// seconds, and btnspin spins it.</summary>
		static void LuckySpin()
		{
			var root = new GameObject("LuckySpinScene") { tag = "BG" };
			GameObject spin = Child(root, "Spin");
			spin.AddComponent<AudioSource>();
			spin.AddComponent<LuckySpinWheel>().duration = 3;
			Child(root, "btnspin").AddComponent<ButtonController>();
			root.AddComponent<LuckySpinController>();
		}

		/// <summary>The shop popup: its tabs in the order the controller indexes them (in-app, SMS,
		/// scratch card) and the in-app purchase component beside the controller.</summary>
		static void Shop(GameObject root)
		{
			var shop = root.AddComponent<ShopController>();
			root.AddComponent<AssemblyCSharp.PurchaserIAP>();
			Set(shop, "BtnTypes", new[] { "IAP", "SMS", "TheCao" }.Select(name => Button(root, name, shop.SelectType)).ToArray());
		}
	

		/// <summary>A card table: its controller and its seats (ListPlayerUI), mine first.</summary>
		static GameObject Table<T>(string name, int seats, System.Type seat = null, GameObject root = null) where T : Component
		{
			root = root ?? new GameObject(name);
			var table = root.AddComponent<T>();
			Set(table, "ListPlayerUI", Enumerable.Range(1, seats).Select(i =>
			{
				GameObject child = Child(root, "Seat" + i);
				child.AddComponent(seat ?? typeof(IngamePlayerController));
				return child;
			}).ToArray());
			return root;
		}

		/// <summary>The betting buttons, text buttons whose labels the screen writes, and the pot's
		/// text.</summary>
		static void BettingButtons(GameObject root)
		{
			foreach (string name in new[] { "BtnXemBai", "BtnTo", "BtnAllIn", "BtnUpBo" })
			{
				GameObject button = Child(root, name);
				button.AddComponent<Text>();
				button.AddComponent<Button>();
			}
			Child(root, "TotalBet").AddComponent<Text>();
		}

		/// <summary>The Xi To table: betting buttons and pot, and the popup that offers my two cards,
		/// each a button that opens itself.</summary>
		static void XiTo()
		{
			var root = new GameObject("XiTo");
			BettingButtons(root);
			GameObject select = Child(root, "SelectCard");
			GameObject dialog = Child(select, "SelectDialog");
			select.AddComponent<CanvasManager>().Dialog = dialog;
			select.SetActive(false);
			dialog.AddComponent<DialogManager>();
			foreach (string name in new[] { "Card1", "Card2" })
			{
				GameObject card = Child(dialog, name);
				card.AddComponent<Image>();
				card.AddComponent<Button>();
			}
			dialog.AddComponent<XitoSelectCardController>();
			Table<PlayXiToViewController>("XiTo", 4, null, root);
			foreach (Button card in dialog.GetComponentsInChildren<Button>(true)) card.onClick.AddListener(root.GetComponent<PlayXiToViewController>().SelectCardAction);
		}

		/// <summary>The Ba Cay table: betting buttons, eight seats with Poker hands.</summary>
		static void BaCay()
		{
			var root = new GameObject("BaCay");
			BettingButtons(root);
			Table<BacayViewController>("BaCay", 8, typeof(BacayPlayControler), root);
			foreach (BacayPlayControler seat in root.GetComponentsInChildren<BacayPlayControler>())
				seat.OnHandCardView.AddComponent<PokerOnhandCardController>();
		}

		/// <summary>The Xoc Dia table (Bau Cua plays on it too, with its three-dice view and the six
		/// faces): the six pots with their ids, a bet button each (DatCuaAction), the dealer's sell
		/// popup (btn1 buys), the history strip, the chip that flies, and nine seats.</summary>
		static void XocDia(string name)
		{
			var root = new GameObject(name);
			GameObject[] pots = Enumerable.Range(1, 6).Select(i =>
			{
				GameObject pot = Child(root, "Pot" + i);
				pot.AddComponent<PotBetController>().PotId = i;
				return pot;
			}).ToArray();
			GameObject[] buttons = Enumerable.Range(1, 6).Select(i => Child(root, "BtnDatCuoc" + i)).ToArray();
			GameObject popup = Child(root, "PopupSellPot");
			popup.AddComponent<CanvasManager>().Dialog = Child(popup, "SellDialog");
			popup.GetComponent<CanvasManager>().Dialog.AddComponent<DialogManager>();
			popup.SetActive(false);
			Child(root, "HistoryList");
			Child(root, "ItemHistoryXD").AddComponent<ItemHistoryXdController>();
			GameObject chip = Child(root, "_ChipMove");
			chip.AddComponent<Image>();
			chip.AddComponent<ChipMoveController>();
			if (name == "BauCua")
			{
				GameObject view = Child(root, "BauCuaView");
				view.AddComponent<Animator>();
				view.AddComponent<AudioSource>();
				Set(view.AddComponent<BauCuaComponent>(), "ListImgBC",
					new[] { "bau", "cua", "tom", "ca", "ga", "nai" }.Select(face => Resources.Load<Sprite>("BauCua/" + face)).ToArray());
			}
			Table<PlayXocDiaViewController>(name, 9, typeof(PlayerController), root);
			var table = root.GetComponent<PlayXocDiaViewController>();
			Set(table, "ListPotUI", pots);
			Set(table, "ListBtnDatCuoc", buttons);
			popup.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().btn1.onClick.AddListener(() => table.BuyPotAction(0));
			for (int i = 0; i < buttons.Length; i++)
			{
				int pot = i + 1;
				buttons[i].AddComponent<Button>().onClick.AddListener(() => table.DatCuaAction(pot));
			}
		}

		/// <summary>The money that flies from a winner: its digits, blank sprites by digit.</summary>
		static void MoneyText(GameObject root)
		{
			root.AddComponent<MeshRenderer>();
			var number = root.AddComponent<NumberController>();
			number.numberSprite = Enumerable.Range(0, 10).Select(i => Resources.Load<Sprite>("Image/number_win_" + i)).ToArray();
			number.numberLoseSprite = Enumerable.Range(0, 10).Select(i => Resources.Load<Sprite>("Image/number_lose_" + i)).ToArray();
		}

		/// <summary>Tai Xiu: its controller, with a blank sprite for each face of the dice.</summary>
		static void TaiXiu()
		{
			var root = new GameObject("Tai Xiu");
			Set(root.AddComponent<TaiXiuController>(), "ListSpriteDice", Enumerable.Range(1, 6).Select(i => Resources.Load<Sprite>("TaiXiu/dice" + i)).ToArray());
		}

		/// <summary>The Lieng table: betting buttons and pot, six seats.</summary>
		static void Lieng()
		{
			var root = new GameObject("Lieng");
			BettingButtons(root);
			Table<PlayLiengController>("Lieng", 6, null, root);
		}

		/// <summary>The Poker table: its action buttons with labels, the pot, the board and each
		/// seat's hand as Poker hands, each with its hand's name (TypeCard) beside the cards.</summary>
		static void Poker()
		{
			var root = new GameObject("Poker");
			BettingButtons(root);
			Child(root, "TypeCard").AddComponent<Image>();
			Child(root, "GeneralCard").AddComponent<PokerOnhandCardController>();
			Table<PokerViewController>("Poker", 6, typeof(PokerPlayerControler), root);
			foreach (PokerPlayerControler seat in root.GetComponentsInChildren<PokerPlayerControler>())
			{
				Image type = Child(seat.gameObject, "TypeCard").AddComponent<Image>();
				seat.OnHandCardView.AddComponent<PokerOnhandCardController>().TypeCard = type;
			}
		}

		/// <summary>The Phom table: its card template carries the draggable Phom card with its
		/// borders hidden, the deck image its count, and each seat three rows for laid melds.</summary>
		static void Phom()
		{
			var root = new GameObject("Phom");
			GameObject card = Child(root, "CenterCard");
			card.SetActive(false);
			card.AddComponent<Image>();
			foreach (string border in new[] { "BoderBlue", "BoderRed", "BoderYellow" }) Child(card, border).SetActive(false);
			card.AddComponent<UnityEngine.EventSystems.EventTrigger>();
			card.AddComponent<Outline>();
			card.AddComponent<PhomCardController>();
			Child(Child(root, "ImgBoBai"), "Count").AddComponent<Text>();
			Table<PlayPhomController>("Phom", 4, typeof(PhomPlayerController), root);
			foreach (PhomPlayerController seat in root.GetComponentsInChildren<PhomPlayerController>())
			{
				var melds = seat.PhomHaBaiCardView.AddComponent<EndPhomCardController>();
				for (int i = 0; i < 3; i++)
					melds.ListPhom.Add(Child(seat.PhomHaBaiCardView, "Phom" + (i + 1)).AddComponent<PhomPlayCardController>().gameObject);
			}
		}
	}
}
