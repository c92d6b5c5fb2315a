// The touch screen and the display of a device, stood in for by plain text commands: click <object path or
// button label>[#n], type <object path> <text or slider value>, tap <column> <row> (a touch on the map),
// drag <object path> <object path> (pressed on one, released over the other), wait <seconds>, screen, quit.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Commands
{
	/// <summary>
	/// Runs one command line and returns what it prints.
	/// </summary>
	public static string Run(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return "";
		}
		string rest = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0])
		{
			case "click":
				return Click(rest);
			case "type":
				return Type(rest);
			case "tap":
				return Tap(rest);
			case "drag":
				return Drag(rest);
			case "wait":
				Wait(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture));
				return "";
			case "screen":
				return Screen();
			case "quit":
				Application.Quit();
				EngineHost.Step();
				return "";
			default:
				return "unknown command: " + words[0] + " (click, type, tap, drag, wait, screen, quit)";
		}
	}

	/// <summary>
	/// Lets the game run for the given seconds of game time.
	/// </summary>
	public static void Wait(float seconds)
	{
		int frames = Math.Max(1, (int)Math.Ceiling(seconds / EngineHost.FrameDelta));
		for (int i = 0; i < frames && !EngineHost.IsQuitRequested; i++)
		{
			EngineHost.Step();
		}
	}

	/// <summary>
	/// What a tap on the object sends: NGUI's press, release and click, from the event camera that sees it.
	/// </summary>
	static string Click(string path, GameObject go = null)
	{
		go = go ?? Find(path);
		if (go == null)
		{
			return "no active object at " + path;
		}
		ModalPrompt prompt = Over(go);
		if (prompt == null && !Touchable(go))
		{
			return "collider switched off at " + path;
		}
		if (prompt != null && Background(prompt) == null)
		{
			// A touch comes in a later frame than the prompt, after its Start has added the background.
			EngineHost.Step();
		}
		go = prompt == null ? go : Background(prompt);
		UICamera camera = UICamera.FindCameraForLayer(go.layer);
		UICamera.currentCamera = camera != null ? camera.GetComponent<Camera>() : null;
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		EngineHost.Step();
		return prompt == null ? "" : "behind a prompt at " + PathOf(prompt.gameObject);
	}

	static string Type(string rest)
	{
		int space = rest.IndexOf(' ');
		string path = space < 0 ? rest : rest.Substring(0, space);
		GameObject go = Find(path);
		UIInput input = go != null ? go.GetComponent<UIInput>() : null;
		UISlider slider = go != null ? go.GetComponent<UISlider>() : null;
		if (slider != null)
		{
			slider.sliderValue = float.Parse(rest.Substring(space + 1), System.Globalization.CultureInfo.InvariantCulture);
			EngineHost.Step();
			return "";
		}
		if (input == null)
		{
			return "no input at " + path;
		}
		input.selected = true;
		go.SendMessage("OnInput", space < 0 ? "" : rest.Substring(space + 1), SendMessageOptions.DontRequireReceiver);
		EngineHost.Step();
		return "";
	}

	/// <summary>
	/// What a touch pressed on one object, pulled up and moved over another and released there sends, as NGUI does:
	/// press, drags, release with the other's collider under the finger, and the drop on it.
	/// </summary>
	static string Drag(string rest)
	{
		string[] ends = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		GameObject from = Find(ends[0]);
		GameObject to = ends.Length > 1 ? Find(ends[1]) : null;
		UICamera.current = from != null ? UICamera.FindCameraForLayer(from.layer) : null;
		if (UICamera.current == null || to == null)
		{
			return "no active object seen by an event camera at " + rest;
		}
		ModalPrompt prompt = Over(from) ?? Over(to);
		if (prompt != null)
		{
			return "behind a prompt at " + PathOf(prompt.gameObject);
		}
		if (!Touchable(from) || !Touchable(to))
		{
			return "collider switched off at " + rest;
		}
		UICamera.currentCamera = UICamera.current.GetComponent<Camera>();
		UICamera.currentTouchID = 0;
		Vector2 start = UICamera.currentCamera.WorldToScreenPoint(from.transform.position);
		Vector2 end = UICamera.currentCamera.WorldToScreenPoint(to.transform.position);
		UICamera.lastTouchPosition = start;
		UICamera.currentTouch = new UICamera.MouseOrTouch { pos = start, current = from };
		from.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		EngineHost.Step();
		foreach (Vector2 pos in new[] { start + new Vector2(0f, 100f), end })
		{
			UICamera.currentTouch.delta = pos - UICamera.currentTouch.pos;
			UICamera.currentTouch.pos = UICamera.lastTouchPosition = pos;
			from.SendMessage("OnDrag", UICamera.currentTouch.delta, SendMessageOptions.DontRequireReceiver);
			EngineHost.Step();
		}
		object hit = new RaycastHit();
		typeof(RaycastHit).GetProperty("collider").SetValue(hit, to.GetComponent<Collider>());
		UICamera.lastHit = (RaycastHit)hit;
		UICamera.currentTouch.current = to;
		from.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		to.SendMessage("OnDrop", from, SendMessageOptions.DontRequireReceiver);
		Wait(1f);
		return "";
	}

	/// <summary>
	/// A touch on the map: the tap handler of the game's input handler gets the tile and the ship standing on it,
	/// as the touch would hit them.
	/// </summary>
	static string Tap(string rest)
	{
		string[] xy = rest.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
		BaseTile tile = Singleton<HexWorld>.Instance != null ? Singleton<HexWorld>.Instance.GetTileNode(int.Parse(xy[0]), int.Parse(xy[1])) : null;
		if (tile == null)
		{
			return "no tile at " + rest;
		}
		if (Over(tile.gameObject) != null)
		{
			return Click(rest, tile.gameObject);
		}
		var handler = (GameState.HandleTapDelegate)typeof(InputHandler).GetField("m_handleTapEvent", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Singleton<InputHandler>.Instance);
		if (handler != null)
		{
			handler(tile, tile.StaticBlocker != null ? Util.GetInterfaceAsComponent<ISelectable>(tile.StaticBlocker.gameObject) : null);
		}
		EngineHost.Step();
		return "";
	}

	/// <summary>
	/// The active panels, prompts and toasts, with the text of their visible labels, their buttons (checkboxes ticked [x]), sliders
	/// and the cards in each drag-and-drop slot.
	/// </summary>
	static string Screen()
	{
		StringBuilder text = new StringBuilder();
		foreach (GameObject root in EngineHost.RootObjects.Where(g => g.activeInHierarchy))
		{
			foreach (MonoBehaviour view in root.GetComponentsInChildren<MonoBehaviour>().Where(IsView))
			{
				text.AppendLine("[" + view.GetType().Name + "] " + PathOf(view.gameObject));
				foreach (Transform child in Walk(view.transform).Where(t => t.gameObject.activeInHierarchy))
				{
					UILabel label = child.GetComponent<UILabel>();
					UICheckbox checkbox = child.GetComponent<UICheckbox>();
					UISlider slider = child.GetComponent<UISlider>();
					DragDropItemDeck slot = child.GetComponent<DragDropItemDeck>();
					if (slot != null && slot.Count > 0)
					{
						text.AppendLine("  cards " + PathOf(child.gameObject) + " " + slot.ItemId + " x" + slot.Count);
					}
					else if (IsButton(child.gameObject))
					{
						text.AppendLine("  button " + PathOf(child.gameObject) + LabelText(child) + (checkbox == null ? "" : checkbox.isChecked ? " [x]" : " [ ]"));
					}
					else if (slider != null)
					{
						text.AppendLine("  slider " + PathOf(child.gameObject) + " " + slider.sliderValue);
					}
					else if (label != null && label.enabled && !string.IsNullOrEmpty(label.text) && !IsButton(child.parent.gameObject) && NGUITools.FindInParents<DragDropItemVisual>(child.gameObject) == null)
					{
						text.AppendLine("  \"" + label.text + "\"");
					}
				}
			}
		}
		Match(text);
		return text.ToString().TrimEnd();
	}

	/// <summary>
	/// The match on the map: whose turn, action points, score, the hand, the selection, the ships and their tiles,
	/// the HUD's buttons and the result.
	/// </summary>
	static void Match(StringBuilder text)
	{
		GameManager manager = Singleton<GameManager>.Instance;
		if (manager == null || manager.Teams == null)
		{
			return;
		}
		GameMode mode = manager.Mode;
		text.AppendLine("[Match] " + SceneLoader.GetDisplayNameFromMapId(mode.Header.MapId, "") + ", turn of " + mode.Header.Players[manager.PlayerTeam.AccountId].DisplayName + " (team " + manager.PlayerTeamIndex + ")");
		text.AppendLine("  action points " + manager.CurrentActionPoints + ", victory points " + string.Join(" - ", manager.Teams.Select(team => team.VictoryPoints)) + " of " + mode.Header.PointsToWin);
		text.AppendLine("  hand:" + string.Concat(Singleton<UIManager>.Instance.CardDockUI.GetComponentsInChildren<Card>().Select(card => " " + card.name + " \"" + card.Info.GetDisplayName() + "\"")));
		Component selected = manager.Selected as Component;
		if (selected != null)
		{
			text.AppendLine("  selected: " + (selected is Card ? ((Card)selected).Info.GetDisplayName() : Ship(selected.GetComponent<BaseEntity>())));
		}
		foreach (GameTeam team in manager.Teams)
		{
			text.AppendLine("  team " + Array.IndexOf(manager.Teams, team) + " ships:" + string.Join(",", team.Ships.Select(ship => " " + Ship(ship.GetComponent<BaseEntity>()))));
		}
		foreach (GameObject button in UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)).Cast<MonoBehaviour>()
			.Where(w => (w is InGameUIWidget || w is NextGameButton || w is BootyButton && w.transform.root.GetComponent<UIManager>() != null) && w.gameObject.activeInHierarchy).Select(w => w.gameObject).Distinct())
		{
			text.AppendLine("  button " + PathOf(button) + LabelText(button.transform));
		}
		if (mode.GameIsFinished)
		{
			text.AppendLine("  result: " + (mode.Victor != null ? mode.Header.Players[mode.Victor.AccountId].DisplayName + " (team " + Array.IndexOf(manager.Teams, mode.Victor) + ") won" : "a draw"));
		}
	}

	static string Ship(BaseEntity ship)
	{
		HealthFacet health = ship.GetComponent<HealthFacet>();
		return ship.name.Replace("(Clone)", "") + " at (" + ship.Tile.Index % Singleton<HexWorld>.Instance.MapWidth + "," + ship.Tile.Index / Singleton<HexWorld>.Instance.MapWidth + ")" + (health != null ? " health " + health.VisibleHealth + "/" + health.VisibleMaxHealth : "");
	}

	static bool IsView(MonoBehaviour behaviour)
	{
		return behaviour is Panel || behaviour is Prompt || behaviour is SplashScreen || behaviour is AchievementNotificationWindow;
	}

	static bool IsButton(GameObject go)
	{
		return go.GetComponent<UIButtonMessage>() != null || go.GetComponent<BootyButton>() != null || go.GetComponent<UIButton>() != null || go.GetComponent<UIImageButton>() != null || go.GetComponent<InGameUIWidget>() != null || go.GetComponent<NextGameButton>() != null;
	}

	/// <summary>
	/// The newest open modal prompt, if the object is not inside it: a touch on the object lands on the prompt's modal background.
	/// </summary>
	static ModalPrompt Over(GameObject go)
	{
		ModalPrompt prompt = ((List<ModalPrompt>)typeof(ModalPrompt).GetField("OpenModalPrompts", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).LastOrDefault();
		return prompt != null && !go.transform.IsChildOf(prompt.transform) ? prompt : null;
	}

	static GameObject Background(ModalPrompt prompt)
	{
		return (GameObject)typeof(ModalPrompt).GetField("m_modalBackground", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(prompt);
	}

	/// <summary>
	/// A touch never hits a switched-off collider.
	/// </summary>
	static bool Touchable(GameObject go)
	{
		Collider collider = go.GetComponent<Collider>();
		return collider == null || collider.enabled;
	}

	static string LabelText(Transform button)
	{
		UILabel label = button.GetComponentInChildren<UILabel>();
		return label != null && !string.IsNullOrEmpty(label.text) ? " \"" + label.text + "\"" : "";
	}

	static IEnumerable<Transform> Walk(Transform parent)
	{
		foreach (Transform child in parent)
		{
			if (child.GetComponent<Panel>() != null || child.GetComponent<Prompt>() != null)
			{
				continue;
			}
			yield return child;
			foreach (Transform grandChild in Walk(child))
			{
				yield return grandChild;
			}
		}
	}

	static string PathOf(GameObject go)
	{
		return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
	}

	/// <summary>
	/// The active object whose path is the given one, or ends with it; else the active button labelled with it
	/// (a suffix #n picks the n-th of them).
	/// </summary>
	static GameObject Find(string path)
	{
		int hash = path.LastIndexOf('#'), n;
		int skip = hash > 0 && int.TryParse(path.Substring(hash + 1), out n) ? n - 1 : 0;
		path = hash > 0 && int.TryParse(path.Substring(hash + 1), out n) ? path.Substring(0, hash) : path;
		GameObject[] active = EngineHost.RootObjects.SelectMany(r => r.GetComponentsInChildren<Transform>())
			.Select(t => t.gameObject)
			.Where(g => g.activeInHierarchy).ToArray();
		return active.Where(g => PathOf(g) == path || PathOf(g).EndsWith("/" + path)).Skip(skip).FirstOrDefault()
			?? active.Where(g => IsButton(g) && LabelText(g.transform) == " \"" + path + "\"").Skip(skip).FirstOrDefault();
	}
}
