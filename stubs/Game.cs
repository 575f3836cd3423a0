// Stand-in for the game the mod plugs into: just the classes and members the mod and its host use.
// Each hookable method runs the handlers added with += to its On.* field, the last added first, each
// handed the next as orig, down to the method's own body.
using System.Collections.Generic;
using UnityEngine;

public class RainWorld {
	public void OnModsInit() {
		On.RainWorld.orig_OnModsInit orig = self => { };
		foreach (On.RainWorld.hook_OnModsInit h in On.RainWorld.OnModsInit?.GetInvocationList() ?? []) { var next = orig; orig = self => h(next, self); }
		orig(this);
	}
}

public class RoomCamera {
	public Dictionary<string, FContainer> containers = new();
	public FContainer ReturnFContainer(string name) =>
		containers.TryGetValue(name, out var c) ? c : containers[name] = new FContainer();
}

public class RainWorldGame {
	public RoomCamera[] cameras = [new RoomCamera()];
	public bool GamePaused;

	/// <summary>
	/// The body after the hooks does nothing in this stub, unlike the game, which shuts its game
	/// process down.
	/// </summary>
	public void ShutDownProcess() {
		On.RainWorldGame.orig_ShutDownProcess orig = self => { };
		foreach (On.RainWorldGame.hook_ShutDownProcess h in On.RainWorldGame.ShutDownProcess?.GetInvocationList() ?? []) { var next = orig; orig = self => h(next, self); }
		orig(this);
	}

	/// <summary>
	/// The base under the hooks draws nothing in this stub, unlike the game, which updates the
	/// cameras' graphics each frame.
	/// </summary>
	public void GrafUpdate(float timeStacker) {
		On.RainWorldGame.orig_GrafUpdate orig = (self, t) => { };
		foreach (On.RainWorldGame.hook_GrafUpdate h in On.RainWorldGame.GrafUpdate?.GetInvocationList() ?? []) { var next = orig; orig = (self, t) => h(next, self, t); }
		orig(this, timeStacker);
	}
}

public class World {
	public RainWorldGame game;
}

public class AbstractCreature {
	// set for a creature the computer controls; the player's AI is taken from it
	public object abstractAI;
}

public class Player {
	public struct InputPackage {
		public int x, y;
		public bool jmp, pckp, thrw, mp;
		public Vector2 analogueDir;
	}

	// index 0 is this tick, 1 the last
	public InputPackage[] input = new InputPackage[2];
	public object AI;

	public Player(AbstractCreature abstractCreature, World world) {
		On.Player.orig_ctor orig = (self, a, w) => self.AI = a.abstractAI;
		foreach (On.Player.hook_ctor h in On.Player.ctor?.GetInvocationList() ?? []) { var next = orig; orig = (self, a, w) => h(next, self, a, w); }
		orig(this, abstractCreature, world);
	}

	public void Update(bool eu) {
		// The base under the hooks is empty in this stub, so input moves nothing, unlike the game,
		// where it runs the player's movement.
		On.Player.orig_Update orig = (self, e) => { };
		foreach (On.Player.hook_Update h in On.Player.Update?.GetInvocationList() ?? []) { var next = orig; orig = (self, e) => h(next, self, e); }
		orig(this, eu);
	}
}

namespace RWCustom {
	public static class Custom {
		public static string GetFont() => "font";
	}
}

namespace On {
	public static class RainWorld {
		public delegate void orig_OnModsInit(global::RainWorld self);
		public delegate void hook_OnModsInit(orig_OnModsInit orig, global::RainWorld self);
		public static hook_OnModsInit OnModsInit;
	}

	public static class RainWorldGame {
		public delegate void orig_ShutDownProcess(global::RainWorldGame self);
		public delegate void hook_ShutDownProcess(orig_ShutDownProcess orig, global::RainWorldGame self);
		public static hook_ShutDownProcess ShutDownProcess;

		public delegate void orig_GrafUpdate(global::RainWorldGame self, float timeStacker);
		public delegate void hook_GrafUpdate(orig_GrafUpdate orig, global::RainWorldGame self, float timeStacker);
		public static hook_GrafUpdate GrafUpdate;
	}

	public static class Player {
		public delegate void orig_ctor(global::Player self, AbstractCreature abstractCreature, World world);
		public delegate void hook_ctor(orig_ctor orig, global::Player self, AbstractCreature abstractCreature, World world);
		public static hook_ctor ctor;

		public delegate void orig_Update(global::Player self, bool eu);
		public delegate void hook_Update(orig_Update orig, global::Player self, bool eu);
		public static hook_Update Update;
	}
}
