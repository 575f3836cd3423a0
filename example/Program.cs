// Does the host's part: loads the mod as the loader does, runs a game and plays one frame a line of
// standard input (README.md gives the words).
using Menu.Remix.MixedUI;
using UnityEngine;
using zallerio.InputLog;

new Mod().OnEnable();
new RainWorld().OnModsInit();
RainWorldGame game = null;
Player player = null;
Start();
string line;
while ((line = Console.ReadLine()) != null) {
	var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	bool Has(string word) => w.Contains(word);
	if (Has("restart")) {
		End();
		Start();
	}
	if (Has("menu") || Has("reset")) {
		var oi = MachineConnector.registered[Mod.PLUGIN_GUID];
		oi.Initialize();
		foreach (var e in oi.Tabs[0].items) {
			if (Has("reset") && e is OpSimpleButton button) button.Click();
			if (Has("menu")) Console.WriteLine($"{e.GetType().Name} {e.pos.x},{e.pos.y} {e.text ?? e.config.key + "=" + e.config.Text}");
		}
	}
	int i = Array.IndexOf(w, "mouse");
	if (i >= 0) Input.mousePosition = new(float.Parse(w[i + 1]), float.Parse(w[i + 2]));
	Input.mouseButtons[0] = Has("down");
	Cursor.visible = !Has("hidden");
	game.GamePaused = Has("paused");
	player.input[1] = player.input[0];
	player.input[0] = new Player.InputPackage {
		x = (Has("R") ? 1 : 0) - (Has("L") ? 1 : 0),
		y = (Has("U") ? 1 : 0) - (Has("D") ? 1 : 0),
		jmp = Has("J"), pckp = Has("G"), thrw = Has("T"), mp = Has("M"),
		analogueDir = new(0, Has("d") ? -0.06f : 0),
	};
	if (!game.GamePaused) player.Update(false);
	game.GrafUpdate(0);
	var handle = Hud().OfType<FSprite>().FirstOrDefault();
	Console.WriteLine(handle == null ? "no log" : $"handle {handle.x},{handle.y} {(handle.isVisible ? "shown" : "hidden")}");
}
End();

List<FNode> Hud() => game.cameras[0].ReturnFContainer("HUD").children;

void Start() {
	game = new RainWorldGame();
	player = new Player(new AbstractCreature(), new World { game = game });
}

// prints the log, the shown columns side by side, then ends the game, which saves the settings
void End() {
	var columns = Hud().OfType<FLabel>().Where(l => l.isVisible).Select(l => l.text.Split(Environment.NewLine)).ToList();
	for (int r = 0; columns.Count > 0 && r < columns[0].Length; r++) {
		var row = string.Join(" ", columns.Select(c => c[r].Trim().PadLeft(c == columns[0] ? 3 : 1)));
		if (row.Trim() != "") Console.WriteLine(row);
	}
	game.ShutDownProcess();
}
