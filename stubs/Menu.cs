// Stand-in for the game's options menu: settings bound by key, and the menu elements, which keep what
// they are built with so the host can list a tab. MachineConnector keeps each mod's options and loads
// and saves them in ModConfigs/<id>.txt, one key=value a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Menu.Remix.MixedUI;
using UnityEngine;

public static class MachineConnector {
	public static Dictionary<string, OptionInterface> registered = new();

	static string PathOf(string id) => Path.Combine("ModConfigs", id + ".txt");

	public static void SetRegisteredOI(string id, OptionInterface oi) {
		registered[id] = oi;
		if (!File.Exists(PathOf(id))) return;
		foreach (var line in File.ReadAllLines(PathOf(id))) {
			var kv = line.Split(new[] { '=' }, 2);
			var c = oi.config.configurables.FirstOrDefault(c => c.key == kv[0]);
			try {
				if (c != null) c.Text = kv[1].Trim();
			} catch (Exception) {
				Debug.Log($"{id}: bad value in line \"{line}\", default kept");
			}
		}
	}

	public static void SaveConfig(OptionInterface oi) {
		string id = registered.First(p => p.Value == oi).Key;
		Directory.CreateDirectory("ModConfigs");
		File.WriteAllLines(PathOf(id), oi.config.configurables.Select(c => $"{c.key}={c.Text}"));
	}
}

namespace Menu.Remix.MixedUI {
	public class OptionInterface {
		public ConfigHolder config = new();
		public OpTab[] Tabs;
		public virtual void Initialize() { }
	}

	public class ConfigHolder {
		public List<ConfigurableBase> configurables = new();

		public Configurable<T> Bind<T>(string key, T defaultValue, ConfigAcceptableRange<T> range = null) where T : IComparable {
			var c = new Configurable<T> { key = key, Value = defaultValue, range = range };
			configurables.Add(c);
			return c;
		}
	}

	public abstract class ConfigurableBase {
		public string key;
		// the value as the settings file holds it; setting it parses and brings it into the range
		public abstract string Text { get; set; }
	}

	public class Configurable<T> : ConfigurableBase where T : IComparable {
		public T Value;
		public ConfigAcceptableRange<T> range;
		public override string Text {
			get => Convert.ToString(Value, CultureInfo.InvariantCulture);
			set {
				var v = (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
				Value = range == null ? v : range.Clamp(v);
			}
		}
	}

	public class ConfigAcceptableRange<T>(T min, T max) where T : IComparable {
		public T Clamp(T v) => v.CompareTo(min) < 0 ? min : v.CompareTo(max) > 0 ? max : v;
	}

	public class OpTab(OptionInterface owner, string name) {
		public OptionInterface owner = owner;
		public string name = name;
		public List<UIelement> items = new();
		public void AddItems(params UIelement[] elements) => items.AddRange(elements);
	}

	public class UIelement(Vector2 pos, string text = null, ConfigurableBase config = null) {
		public Vector2 pos = pos;
		public string text = text;
		public ConfigurableBase config = config;
	}

	public class UIfocusable(Vector2 pos, string text = null, ConfigurableBase config = null) : UIelement(pos, text, config) {
	}

	public class OpCheckBox(Configurable<bool> config, Vector2 pos) : UIfocusable(pos, null, config) {
	}

	public class OpLabel(float posX, float posY, string text) : UIelement(new(posX, posY), text) {
	}

	public class OpUpdown : UIfocusable {
		public float sizeX;
		public OpUpdown(Configurable<int> config, Vector2 pos, float sizeX) : base(pos, null, config) => this.sizeX = sizeX;
		/// <summary>
		/// decimalNum is ignored here, unlike the game's OpUpdown, which shows the value with that
		/// many decimal places.
		/// </summary>
		public OpUpdown(Configurable<float> config, Vector2 pos, float sizeX, byte decimalNum) : base(pos, null, config) => this.sizeX = sizeX;
	}

	public class OpSimpleButton(Vector2 pos, Vector2 size, string text) : UIfocusable(pos, text) {
		public Vector2 size = size;
		public event Action<UIfocusable> OnClick;
		// the host presses the button
		public void Click() => OnClick?.Invoke(this);
	}
}
