/*
 * Drives the mod as the game would, through the stubs, and checks the log it puts on the HUD and
 * the settings it saves. Start wipes the saved settings, loads the mod, sets the options and the
 * mouse, and makes a new game. NewPlayer, Tick and Frame then stand in for a player joining, an
 * input tick and a drawn frame, and Hud, Labels, Handle and Column read the result back.
 */
using Menu.Remix.MixedUI;
using UnityEngine;
using Xunit;
using zallerio.InputLog;

// The mod keeps its state in statics, so these run one at a time in one class, each ending its game.
public class ModTests : IDisposable {
	static RainWorldGame game;

	// The host's part: the loader builds the mod, the game runs mod init, then a new game starts.
	static void Start(bool showAll = false, bool showMapInput = false, int lines = 40) {
		// Otherwise a settings file saved when an earlier test's game ended would be read back
		// when the options are registered.
		if (Directory.Exists("ModConfigs")) Directory.Delete("ModConfigs", true);
		new Mod().OnEnable();
		new RainWorld().OnModsInit();
		(Options.enabled.Value, Options.showAll.Value, Options.showMapInput.Value, Options.lines.Value) = (true, showAll, showMapInput, lines);
		(Options.posX.Value, Options.posY.Value) = (100, 400);
		(Input.mousePosition, Input.mouseButtons[0], Cursor.visible) = (new(0, 0), false, true);
		game = new RainWorldGame();
	}

	/// <summary>
	/// A non-null ai becomes the player's AI in the stub constructor, which makes the player
	/// computer-controlled.
	/// </summary>
	static Player NewPlayer(object ai = null) => new(new AbstractCreature { abstractAI = ai }, new World { game = game });

	static void Tick(Player p, int x = 0, int y = 0, bool jmp = false, bool mp = false, float dy = 0) {
		p.input[1] = p.input[0];
		p.input[0] = new Player.InputPackage { x = x, y = y, jmp = jmp, mp = mp, analogueDir = new(0, dy) };
		p.Update(false);
	}

	static void Frame(float x, float y, bool down = false) {
		(Input.mousePosition, Input.mouseButtons[0]) = (new(x, y), down);
		game.GrafUpdate(0);
	}

	static List<FNode> Hud => game.cameras[0].ReturnFContainer("HUD").children;
	static FLabel[] Labels => Hud.OfType<FLabel>().ToArray();
	static FSprite Handle => Hud.OfType<FSprite>().Single();
	/// <summary>
	/// Each label line ends in a newline, so the rows L, blank, blank read "L| | |".
	/// </summary>
	static string Column(int i) => Labels[i].text.Replace(Environment.NewLine, "|");

	public void Dispose() => game.ShutDownProcess();

	[Fact]
	public void Loading_InitTwiceRegistersOptionsAndAddsHooksOnce() {
		Start();
		// A second mod init must not add the hooks twice, so one tick with x 1 logs exactly one R.
		new RainWorld().OnModsInit();
		Assert.Same(Options.instance, MachineConnector.registered[Mod.PLUGIN_GUID]);
		var p = NewPlayer();
		Tick(p, x: 1);
		Assert.Single(Column(1), c => c == 'R');
	}

	[Fact]
	public void FirstPlayer_GetsLogAtSavedPositionScaleAndOpacity() {
		Start();
		(Options.posX.Value, Options.posY.Value, Options.scale.Value, Options.opacity.Value) = (300, 200, 2, 0.5f);
		NewPlayer();
		Assert.Equal(7, Labels.Length);
		Assert.Equal((300f, 200f, false), (Handle.x, Handle.y, Handle.isVisible));
		// Labels sit 15 apart around posX: label 0 is at 300 - 2.5 * 15 = 262.5, and the seventh
		// shows only with showMapInput.
		for (int i = 0; i < 7; i++)
			Assert.Equal((300 + (i - 2.5f) * 15, 200f, 2f, 0.5f, i < 6), (Labels[i].x, Labels[i].y, Labels[i].scale, Labels[i].alpha, Labels[i].isVisible));
		game.ShutDownProcess();
		Start(showMapInput: true);
		NewPlayer();
		Assert.True(Labels[6].isVisible);
	}

	[Fact]
	public void NoLog_ForComputerControlledSecondOrDisabledPlayers() {
		Start();
		NewPlayer(ai: new object());
		Assert.Empty(Hud);
		NewPlayer();
		NewPlayer();
		// Only the first human player gets a log, so the HUD holds seven labels plus the handle.
		Assert.Equal(8, Hud.Count);
		game.ShutDownProcess();
		Start();
		Options.enabled.Value = false;
		NewPlayer();
		Assert.Empty(Hud);
	}

	[Fact]
	public void Logging_AddsRowsForChangedTicksAndKeepsLines() {
		Start(lines: 3);
		var p = NewPlayer();
		// With three lines: R, L, U J and d are logged, but the repeated L is not, and neither is
		// M with the map hidden. R falls off, leaving L, U J, d, oldest first.
		Tick(p, x: 1);
		Tick(p, x: -1);
		Tick(p, x: -1);
		Tick(p, y: 1, jmp: true);
		Tick(p, dy: -0.06f);
		Tick(p, dy: -0.06f, mp: true);
		Assert.Matches(@"^(\d{3}\|){3}$", Column(0));
		Assert.Equal(("L| | |", " |U|d|", " |J| |"), (Column(1), Column(2), Column(3)));
	}

	[Fact]
	public void Logging_ShowAllLogsRepeatsAndMapCountsOnlyWhenShown() {
		Start(showAll: true, lines: 2);
		var p = NewPlayer();
		Tick(p);
		Tick(p);
		Assert.Matches(@"^(\d{3}\|){2}$", Column(0));
		game.ShutDownProcess();
		Start(showMapInput: true, lines: 1);
		p = NewPlayer();
		// With the map shown, M alone counts as a change and logs a row.
		Tick(p);
		Tick(p, mp: true);
		Assert.Equal("M|", Column(6));
	}

	[Fact]
	public void Counter_Wraps999To000() {
		Start(showAll: true, lines: 1);
		var p = NewPlayer();
		// Stops at 999 or after 1000 ticks; one more tick must then show 000.
		for (int i = 0; i < 1000 && Column(0) != "999|"; i++)
			Tick(p);
		Tick(p);
		Assert.Equal("000|", Column(0));
	}

	[Fact]
	public void Dragging_TheHandleMovesLogAndPosition() {
		Start();
		NewPlayer();
		// Pressing at 110,410 over the handle and dragging to 160,460 moves the handle, the
		// position and label 0 by 50,50.
		Frame(100, 400);
		Frame(110, 410, down: true);
		Frame(160, 460, down: true);
		Assert.Equal((150f, 450f, 150f, 450f), (Handle.x, Handle.y, Options.posX.Value, Options.posY.Value));
		Assert.Equal(150 - 2.5f * 15, Labels[0].x);
		Frame(160, 460);
		Frame(300, 300, down: true);
		Assert.Equal(150f, Handle.x);
	}

	[Fact]
	public void Dragging_NotFromAPressStartedOutside() {
		Start();
		NewPlayer();
		Frame(0, 0, down: true);
		// A press begun at 0,0 shows the handle when moved onto it, but it cannot drag the handle.
		Frame(100, 400, down: true);
		Assert.True(Handle.isVisible);
		Frame(150, 450, down: true);
		Assert.Equal((100f, 400f), (Handle.x, Handle.y));
		Frame(0, 0);
	}

	[Fact]
	public void Handle_ShowsWhilePausedNeverWithHiddenCursor() {
		Start();
		NewPlayer();
		Frame(0, 0);
		// The handle is hidden while unpaused, shown while paused, and hidden whenever the cursor
		// is hidden.
		Assert.False(Handle.isVisible);
		game.GamePaused = true;
		Frame(0, 0);
		Assert.True(Handle.isVisible);
		Cursor.visible = false;
		Frame(100, 400);
		Frame(100, 400);
		Assert.False(Handle.isVisible);
	}

	[Fact]
	public void GameEnd_SavesSettingsAndNextGameGetsFreshLog() {
		Start();
		var p = NewPlayer();
		Tick(p, x: 1);
		Options.posX.Value = 250;
		game.ShutDownProcess();
		// Ending the game saves posX under the mod's id, and the next game's log starts there.
		Assert.Contains("posX=250", File.ReadAllLines("ModConfigs/zallerio.inputlog.txt"));
		game = new RainWorldGame();
		NewPlayer();
		Assert.Equal(250f, Handle.x);
		Tick(p, x: -1);
		Assert.All(Labels, l => Assert.Equal("", l.text));
	}

	[Fact]
	public void OptionsTab_BindsSettingsAndResetsPosition() {
		Start();
		var oi = MachineConnector.registered[Mod.PLUGIN_GUID];
		oi.Initialize();
		var items = oi.Tabs[0].items;
		// These eight settings are bound in this order; posX and posY have no control of their own
		// and are reset to 100,400 by the tab's one button.
		Assert.Equal(new ConfigurableBase[] { Options.enabled, Options.showAll, Options.showMapInput, Options.lines, Options.scale, Options.opacity, Options.showHandleWhilePaused, Options.showHandleWhileHovered },
			items.Select(e => e.config).Where(c => c != null));
		Options.posX.Value = 5;
		items.OfType<OpSimpleButton>().Single().Click();
		Assert.Equal((100f, 400f), (Options.posX.Value, Options.posY.Value));
	}
}
