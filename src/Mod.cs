/*
 * Shows an on-screen log of one player's per-tick inputs, drawn as seven right-aligned text
 * columns with a draggable handle. The mod-init hook installs the other hooks once. The player
 * constructor hook picks the first non-AI player and builds the labels and handle on the HUD.
 * After that, each player update appends a row to per-column builders that stay at a fixed line
 * count, and each graphics update runs the drag state machine. Shutdown clears the shared static
 * state and saves the position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BepInEx;
using UnityEngine;

namespace zallerio.InputLog;

[BepInPlugin(PLUGIN_GUID, PLUGIN_NAME, PLUGIN_VERSION)]
public class Mod : BaseUnityPlugin {
	public const string PLUGIN_GUID = "zallerio.inputlog";
	public const string PLUGIN_NAME = "Input Log";
	public const string PLUGIN_VERSION = "0.1.1.0";

	public Mod() {
	}

	static void Log(object obj) => Debug.Log($"[InputLog]  {obj}");

	static void Log(Exception exc) => Log($"UNCAUGHT EXCEPTION: {exc}");

	public void OnEnable() {
		On.RainWorld.OnModsInit += RainWorldOnModsInitHook;
	}

	static bool initialized = false;

	/// <summary>
	/// The original runs first. On an exception the flag stays false, so a later call tries to
	/// install the hooks again.
	/// </summary>
	void RainWorldOnModsInitHook(On.RainWorld.orig_OnModsInit orig, RainWorld self) {
		orig(self);
		if (!initialized) {
			try {
				On.Player.Update += Player_Update;
				On.Player.ctor += Player_ctor;
				On.RainWorldGame.ShutDownProcess += RainWorldGame_ShutDownProcess;
				On.RainWorldGame.GrafUpdate += RainWorldGame_GrafUpdate;
				MachineConnector.SetRegisteredOI(PLUGIN_GUID, Options.instance);
				initialized = true;
			} catch (Exception exc) {
				Log(exc);
			}
		}
	}

	/// <summary>
	/// Columns by index: counter, horizontal, vertical, jump, grab, throw and map. relPositions
	/// holds each label's offset from the handle so that dragging moves them together.
	/// </summary>
	static FLabel[] labels = new FLabel[7];
	static StringBuilder[] texts = new StringBuilder[7];
	static Vector2[] relPositions = new Vector2[7];

	private enum DragState {
		HoveringOutside,
		HoveringInside,
		ClickedOutside,
		Dragging
	}

	/// <summary>
	/// A press that starts off the handle goes to ClickedOutside and stays there until release, so
	/// sliding a held button onto the handle never starts a drag. Only a press made while hovering
	/// does.
	/// </summary>
	DragState dragState = DragState.HoveringOutside;
	// mouse position 0,0 is bottom left
	static Vector2 draggingOffset = new Vector2(0, 0);

	void RainWorldGame_GrafUpdate(On.RainWorldGame.orig_GrafUpdate orig, RainWorldGame self, float timeStacker) {
		orig(self, timeStacker);
		if (trackedPlayer != null) {
			var mousePos = (Vector2)UnityEngine.Input.mousePosition;
			// The handle's position is its center, so a 100 by 100 handle at (100,400) counts
			// mouse points from 50 to 150 in x and 350 to 450 in y.
			bool hovered = mousePos.x >= handle.x - handle.width/2 &&
				mousePos.x <= handle.x + handle.width/2 &&
				mousePos.y >= handle.y - handle.height/2 &&
				mousePos.y <= handle.y + handle.height/2;
			bool down = UnityEngine.Input.GetMouseButton(0);
			switch (dragState) {
				case DragState.HoveringOutside: {
					if (down) dragState = DragState.ClickedOutside;
					else if (hovered) dragState = DragState.HoveringInside;
					handle.isVisible = false;
				} break;
				case DragState.HoveringInside: {
					if (down) {
						dragState = DragState.Dragging;
						// Keeps the grab point inside the handle, so the handle does not jump to
						// center itself under the cursor.
						draggingOffset = mousePos - handle.GetPosition();
					} else if (!hovered) dragState = DragState.HoveringOutside;
					handle.isVisible = Options.showHandleWhileHovered.Value;
				} break;
				case DragState.ClickedOutside: {
					if (!down) dragState = hovered ? DragState.HoveringInside : DragState.HoveringOutside;
					handle.isVisible = hovered && Options.showHandleWhileHovered.Value;
				} break;
				case DragState.Dragging: {
					if (!down)
						dragState = DragState.HoveringOutside;
					else {
						handle.SetPosition(mousePos - draggingOffset);
						for (int i = 0; i < labels.Length; i++) {
							labels[i].SetPosition(mousePos - draggingOffset + relPositions[i]);
						}
						// Written on every drag frame and saved to disk only at shutdown.
						Options.posX.Value = handle.x;
						Options.posY.Value = handle.y;
					}
					handle.isVisible = false;
				} break;
			}
			// These overrides come after the state machine, and the cursor check comes last, so a
			// hidden cursor hides the handle even while paused.
			if (self.GamePaused && Options.showHandleWhilePaused.Value)
				handle.isVisible = true;
			if (!UnityEngine.Cursor.visible) // e.g. in remix menu
				handle.isVisible = false;
		}
	}

	private void RainWorldGame_ShutDownProcess(On.RainWorldGame.orig_ShutDownProcess orig, RainWorldGame self) {
		orig(self);
		// With no tracked player, the next game's first player constructor builds a new log.
		trackedPlayer = null;
		handle = null;
		MachineConnector.SaveConfig(Options.instance); // save position
	}

	static Player trackedPlayer = null;
	static int counter = 0;
	static FSprite handle = null;

	private void Player_ctor(On.Player.orig_ctor orig, Player self, AbstractCreature abstractCreature, World world) {
		orig(self, abstractCreature, world);
		try {
			// Only the first non-AI player constructed after a reset is tracked, and only if the
			// log is enabled at that moment.
			if (Options.enabled.Value && trackedPlayer == null && self.AI == null) {
				trackedPlayer = self;
				for (int i = 0; i < labels.Length; i++) {
					// Labels are spaced 15 apart around posX: with posX 100, label 0 sits at 62.5
					// and label 6 at 152.5.
					labels[i] = new FLabel(RWCustom.Custom.GetFont(), "") {
						isVisible = true,
						x = Options.posX.Value + (i - 2.5f)*15,
						y = Options.posY.Value,
						alpha = Options.opacity.Value,
						alignment = FLabelAlignment.Right,
						scale = Options.scale.Value,
					};
					world.game.cameras[0].ReturnFContainer("HUD").AddChild(labels[i]);
					// Seeds the builder with `lines` blank rows, so the log starts full. With 40
					// lines there are 40 newline-plus-padding segments.
					texts[i] = new StringBuilder(string.Concat(Enumerable.Repeat(Environment.NewLine + (i == 0 ? "   " : " "), Options.lines.Value)));
				}
				// The alpha never drops below 0.2: opacity 0.7 gives 0.42, while opacity 0 gives
				// 0.2.
				handle = new FSprite("Futile_White", true) {
					alpha = Mathf.Max(Options.opacity.Value*0.6f, 0.2f),
					color = Color.white,
					x = Options.posX.Value,
					y = Options.posY.Value,
					width = 100,
					height = 100,
					isVisible = false,
				};

				world.game.cameras[0].ReturnFContainer("HUD").AddChild(handle);
				for (int i = 0; i < labels.Length; i++) {
					// Measured after both the labels and the handle are placed, so the offsets
					// match the spacing set above.
					relPositions[i] = labels[i].GetPosition() - handle.GetPosition();
				}

				if (!Options.showMapInput.Value) {
					labels[6].isVisible = false;
				}
			}
		} catch (Exception exc) {
			Log(exc);
		}
	}

	private void Player_Update(On.Player.orig_Update orig, Player self, bool eu) {
		orig(self, eu);
		try {
			if (self == trackedPlayer) {
				var currentTick = self.input[0];
				Player.InputPackage prevTick = self.input[1];
				// Uses the analogue y only when the digital y is 0.
				float dirY = currentTick.y != 0 ? currentTick.y : currentTick.analogueDir.y;
				float prevDirY = prevTick.y != 0 ? prevTick.y : prevTick.analogueDir.y;
				// Counts every tick, including skipped ones, so gaps in the numbers show how many
				// unchanged ticks were left out. It wraps from 999 to 0, which keeps D3 at three
				// digits.
				counter++;
				if (counter > 999) counter %= 1000;
				// A tick is dropped when nothing differs from the previous package. The map button
				// is ignored when its column is hidden.
				if (!Options.showAll.Value
					&& currentTick.x == prevTick.x 
					&& dirY == prevDirY
					&& currentTick.jmp == prevTick.jmp
					&& currentTick.pckp == prevTick.pckp
					&& currentTick.thrw == prevTick.thrw
					&& (currentTick.mp == prevTick.mp || !Options.showMapInput.Value))
					return;
				texts[0].AppendLine($"{counter:D3}");
				// An x of -1, 0 or 1 picks "L", a space or "R".
				texts[1].AppendLine("L R".Substring(currentTick.x + 1, 1));
				// A y of -1, 0 or 1 picks "D", a space or "U", and a dirY of exactly -0.06 writes
				// "d" instead.
				texts[2].AppendLine(dirY == -0.06f ? "d" : "D U".Substring(currentTick.y + 1, 1));
				texts[3].AppendLine(currentTick.jmp ? "J" : " ");
				texts[4].AppendLine(currentTick.pckp ? "G" : " ");
				texts[5].AppendLine(currentTick.thrw ? "T" : " ");
				texts[6].AppendLine(currentTick.mp ? "M" : " ");
				for (int i = 0; i < labels.Length; i++) {
					// Each line added by AppendLine is the text plus Environment.NewLine: 3 chars for
					// the counter column, 1 for the others, so removing that many from the front drops
					// the oldest line and keeps the line count fixed at the seeded length.
					texts[i].Remove(0, ((i == 0) ? 3 : 1) + Environment.NewLine.Length);
					labels[i].text = texts[i].ToString();
				}
			}
		} catch (Exception exc) {
			Log(exc);
		}
	}
}
