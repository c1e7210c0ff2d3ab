// The start, and the host's part only. Unity would load a scene file and deliver the mouse; there is
// no scene file here, so this builds the two tables' scenes in code (wired while inactive, then
// activated, as a scene load does), runs frames of 1/30 s, turns typed commands into mouse messages
// and prints the table. The game itself is the scripts under src/.
//   dotnet run --project example -- remi [seed]      the Remi table
//   dotnet run --project example -- cangkul [seed]   the follow-suit table
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// Hosts one table at a time: it builds that table's objects, steps the frame loop and turns typed
/// commands into mouse messages, then prints what the game components hold.
/// </summary>
public class Table
{
	/// <summary>
	/// Each frame the host runs, whether dragging or settling, advances time by this step.
	/// </summary>
	const float FrameTime = 1f / 30;

	/// <summary>
	/// Chooses which scene Show prints, and whether Settle also waits for the human's turn.
	/// </summary>
	public bool IsRemi;
	/// <summary>
	/// Holds every object made through Make, in creation order; Activate walks this list, so an
	/// object taken out of it stays inactive.
	/// </summary>
	List<GameObject> scene = new List<GameObject>();

	public static int Main(string[] args)
	{
		int seed = 0;
		// The only usage is remi or cangkul with an optional integer seed; a seed that does not
		// parse also gets the usage line and exit code 1.
		if (args.Length < 1 || (args[0] != "remi" && args[0] != "cangkul") || (args.Length > 1 && !int.TryParse(args[1], out seed)))
		{
			Console.WriteLine("usage: remi|cangkul [seed]");
			return 1;
		}
		// The seed is passed only when one was given, so a run without one leaves the random state
		// as it was.
		Table table = new Table(args[0] == "remi", args.Length > 1 ? seed : (int?)null);
		// The table is printed once before any input, after the frames that Command's Settle runs.
		Console.Write(table.Command("show"));
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length == 0)
				continue;
			Console.WriteLine("> " + line.Trim());
			Console.Write(table.Command(line));
		}
		return 0;
	}

	public Table(bool isRemi, int? seed)
	{
		IsRemi = isRemi;
		SceneLoop.Unload();
		if (seed != null)
			UnityEngine.Random.InitState(seed.Value);
		if (isRemi)
			BuildRemi();
		else
			BuildCangkul();
	}

	GameObject Make(string name, float x, float y, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		// The object starts inactive, so its components are not woken before the builder has
		// filled in their fields.
		go.SetActive(false);
		go.transform.SetParent(parent);
		// The camera sits at z -20, in front of everything else, which lies on z 0.
		go.transform.position = new Vector3(x, y, name == "Main Camera" ? -20 : 0);
		scene.Add(go);
		return go;
	}

	void Activate()
	{
		foreach (GameObject go in scene)
			go.SetActive(true);
	}

	HumanButton Button(string name, float x, float y, string activeMessage, string deactiveMessage)
	{
		GameObject go = Make(name, x, y);
		// The Renderer gives Show a colour to read, and the BoxCollider lets Mouse accept the
		// button.
		go.AddComponent<Renderer>();
		go.AddComponent<BoxCollider>();
		HumanButton button = go.AddComponent<HumanButton>();
		button.ActiveMessage = activeMessage;
		button.DeactiveMessage = deactiveMessage;
		return button;
	}

	void BuildRemi()
	{
		Make("Main Camera", 0, 0).AddComponent<Camera>();
		Manager2 manager = Make("Manager", 0, 0).AddComponent<Manager2>();
		manager.globalTime = 1;
		manager.flyTime = 0.5f;

		GameObject deck = Make("Deck", 8, -3);
		manager.Deck = deck.AddComponent<Deck>();
		deck.AddComponent<DeckButton2>().Message = "Hit";
		deck.AddComponent<BoxCollider>();

		// made before its parent, so that Buangan's Awake finds it active and hides it
		GameObject buanganButton = Make("BuanganButton", 6, 3);
		buanganButton.AddComponent<DeckButton2>().Message = "Hit";
		buanganButton.AddComponent<BoxCollider>();
		GameObject buangan = Make("Buangan", 0, 3);
		buanganButton.transform.SetParent(buangan.transform);
		manager.buangan = buangan.AddComponent<Buangan>();
		manager.buangan.buanganButton = buanganButton;

		HumanButton garukButton = Button("GarukButton", 6, -9, "GarukButtonPressed", "GarukButtonReleased");
		HumanButton garukNowButton = Button("GarukNowButton", 6, -7, "GarukNowButtonPressed", null);
		// Taken off the activation list, this button starts hidden, and GameObject.Find cannot
		// reach it until something activates it.
		scene.Remove(garukNowButton.gameObject);

		// Each row is one seat: hand x and y, then meld pile x and y. Seat 0's hand is at (-4, -9)
		// and its meld pile at (-4, -6).
		float[,] seats = { { -4, -9, -4, -6 }, { -17, -2, -17, 6 }, { -4, 10, -4, 7.5f }, { 11, 6, 18, 3 } };
		manager.players = new PlayerHand[4];
		for (int i = 0; i < 4; i++)
		{
			PlayerHand player = Make("Player" + i, seats[i, 0], seats[i, 1]).AddComponent<PlayerHand>();
			player._playerId = i;
			GarukBuangan garuk = Make("Garuk" + i, seats[i, 2], seats[i, 3]).AddComponent<GarukBuangan>();
			garuk.player = player;
			manager.players[i] = player;
			if (i == 0)
			{
				player._isHuman = true;
				player.humanComponent = player.gameObject.AddComponent<HumanComponent>();
				player.humanComponent.garukBuangan = garuk;
				player.humanComponent.GarukNowGo = garukNowButton.gameObject;
				player.humanComponent.garukButton = garukButton;
				player.humanComponent.garukNowButton = garukNowButton;
				garukButton.humanComponent = player.humanComponent;
				garukNowButton.humanComponent = player.humanComponent;
			}
			else
			{
				CompAi ai = player.gameObject.AddComponent<CompAi>();
				// Starts disabled; Manager2.SetTurn enables a seat's CompAi only while it is that
				// seat's turn.
				ai.enabled = false;
				ai.player = player;
				ai.garukBuangan = garuk;
			}
		}
		Activate();
	}

	void BuildCangkul()
	{
		Make("Main Camera", 0, 0).AddComponent<Camera>();
		SceneManager manager = Make("SceneManager", 0, 0).AddComponent<SceneManager>();
		// Unlike the Remi buttons, this one is parented to the manager's transform.
		GameObject dealButton = Make("DealButton", 6, -3, manager.transform);
		dealButton.AddComponent<GameButton>().Message = "Deal";
		dealButton.AddComponent<BoxCollider>();
		manager.deck = Make("Deck", 8, 3).AddComponent<Deck>();
		manager.pile = Make("Pile", 0, 2).AddComponent<Hand>();
		manager.player = Make("Player1", -2, -8).AddComponent<PlayerHand>();
		Activate();
	}

	// One typed command: the mouse messages, then frames until the table is settled, then the print.
	public string Command(string line)
	{
		// Empty entries are dropped, so extra spaces between words do no harm.
		string said = Mouse(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
		if (said != null)
			return said + "\n";
		return Settle() + Show();
	}

	// As Unity delivers the mouse: only to an active object with a collider; down, a drag each frame, up.
	public string Mouse(string[] words)
	{
		// show sends no mouse message, but Command still settles and prints.
		if (words.Length == 1 && words[0] == "show")
			return null;
		if (words.Length < 2 || (words[0] != "click" && words[0] != "drag"))
			return "commands: click NAME | drag NAME X Y [X Y ...] | drag NAME OTHER | show";
		GameObject go = GameObject.Find(words[1]);
		if (go == null)
			return "no active object named " + words[1];
		if (go.GetComponent<Collider>() == null)
			return words[1] + " has no collider: it takes no mouse";

		// The press always starts at the object's own position, whatever its size.
		List<Vector3> path = new List<Vector3> { go.transform.position };
		float x, y;
		// Coordinates are read only for drag with an even word count (drag NAME X Y, drag NAME X Y
		// X Y). The three-word drag NAME OTHER skips this loop.
		for (int w = 2; words[0] == "drag" && w + 1 < words.Length && words.Length % 2 == 0; w += 2)
		{
			if (!float.TryParse(words[w], NumberStyles.Float, CultureInfo.InvariantCulture, out x) || !float.TryParse(words[w + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
				return "drag takes X Y (more X Y to drag on) or the name of an active object";
			// Each waypoint keeps the start's z, so a drag moves only across the plane.
			path.Add(new Vector3(x, y, path[0].z));
		}
		if (words[0] == "drag" && words.Length == 3 && GameObject.Find(words[2]) != null)
			path.Add(GameObject.Find(words[2]).transform.position);
		else if (words[0] == "drag" && path.Count == 1)
			return "drag takes X Y (more X Y to drag on) or the name of an active object";
		else if (words[0] == "click")
			path.Add(path[0]);

		Input.mousePosition = path[0];
		go.SendMessage("OnMouseDown");
		// A drag takes 10 frames per leg. Dragging from x -4 to -2.7 puts the mouse at -3.87,
		// -3.74 and so on, reaching -2.7 on the tenth drag.
		int steps = words[0] == "drag" ? 10 : 1;
		for (int leg = 1; leg < path.Count; leg++)
			for (int i = 1; i <= steps; i++)
			{
				// The frame runs before each new mouse position, so components see the previous
				// position for one frame.
				SceneLoop.Frame(FrameTime);
				Input.mousePosition = Vector3.Lerp(path[leg - 1], path[leg], (float)i / steps);
				go.SendMessage("OnMouseDrag");
			}
		go.SendMessage("OnMouseUp");
		return null;
	}

	public string Settle()
	{
		float waited = 0;
		// Waits while coroutines are pending; on the Remi table it also waits until the human
		// holds the turn or the game is over.
		while (SceneLoop.CoroutinesPending || (IsRemi && !HumanToPlay() && !GameState.IsGameOver))
		{
			// 600 seconds is about 18000 frames. The stalled text is returned, and Command still
			// appends the table after it.
			if (waited > 600)
				return "stalled\n";
			SceneLoop.Frame(FrameTime);
			waited += FrameTime;
		}
		// One more second of frames always runs, longer than the 0.5 s flyTime set for the Remi
		// manager.
		for (int i = 0; i < 30; i++)
			SceneLoop.Frame(FrameTime);
		return "";
	}

	bool HumanToPlay()
	{
		// Holding the turn is not enough: seat 0's component must also be enabled, and SetTurn
		// enables it only one frame after the turn passes.
		return Manager2.Instance.activeId == 0 && Manager2.Instance.players[0].humanComponent.enabled;
	}

	public string Show()
	{
		StringBuilder print = new StringBuilder();
		if (IsRemi)
		{
			Manager2 manager = Manager2.Instance;
			PlayerHand human = manager.players[0];
			print.AppendLine("GameState " + GameState.state + " | turn Player" + manager.activeId + " | human " + human.humanState + ", " + human.playState + ", " + human.cardState + " | deck " + manager.Deck.GetDeckCount());
			Cards(print, "Buangan", manager.buangan.m_Cards);
			for (int i = 0; i < manager.players.Length; i++)
			{
				Cards(print, "Player" + i, manager.players[i].m_Cards);
				Cards(print, "  Garuk" + i, GameObject.Find("Garuk" + i).GetComponent<GarukBuangan>().listGarukBuangan);
			}
			// Any colour other than exactly Color.green prints as white.
			bool green = human.humanComponent.garukButton.GetComponent<Renderer>().material.color.Equals(Color.green);
			print.AppendLine("GarukButton " + (green ? "green" : "white") + " | GarukNowButton " + Shown(human.humanComponent.GarukNowGo) + " | BuanganButton " + Shown(manager.buangan.buanganButton));
		}
		else
		{
			SceneManager manager = GameObject.Find("SceneManager").GetComponent<SceneManager>();
			print.AppendLine("m_state " + manager.m_state + " | playerChance " + manager.playerChance + " | playerBebasBuang " + manager.playerBebasBuang + " | deck " + manager.deck.GetDeckCount());
			Cards(print, "Pile", manager.pile.m_Cards);
			Cards(print, "Player1", manager.player.m_Cards);
		}
		return print.ToString();
	}

	static string Shown(GameObject go)
	{
		// activeSelf reads the object's own flag, whatever its parent's state.
		return go.activeSelf ? "shown" : "hidden";
	}

	static void Cards(StringBuilder print, string label, List<Card2> cards)
	{
		print.Append(label + ":");
		foreach (Card2 c in cards)
			print.Append(" " + c.name + c.transform.position);
		print.AppendLine();
	}
}
