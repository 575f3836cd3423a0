/*
 * Defines the mod's settings as static Configurables bound through one shared instance, plus the
 * Remix tab that edits them. The mod reads most values when it sets up a tracked player, reads the
 * handle flags every frame, and writes posX and posY while the handle is dragged.
 */
namespace zallerio.InputLog;
using Menu.Remix.MixedUI;
using UnityEngine;

class Options : OptionInterface {
	public Options() : base() {
	}
	/// <summary>
	/// Must be declared before the Bind calls below, since static fields initialize in order and
	/// each Bind goes through instance.config.
	/// </summary>
	public static Options instance = new Options();
	public static Configurable<bool> enabled = instance.config.Bind("enabled", true);
	public static Configurable<bool> showAll = instance.config.Bind("showAll", false);
	public static Configurable<bool> showHandleWhilePaused = instance.config.Bind("showHandleWhilePaused", true);
	public static Configurable<bool> showHandleWhileHovered = instance.config.Bind("showHandleWhileHovered", true);
	public static Configurable<bool> showMapInput = instance.config.Bind("showMapInput", false);
	/// <summary>
	/// The ranges bound values entered in the menu: 1 to 100 lines, a scale from 0 to 10, and an
	/// opacity from 0 to 1.
	/// </summary>
	public static Configurable<int> lines = instance.config.Bind("lines", 40, new ConfigAcceptableRange<int>(1, 100));
	public static Configurable<float> scale = instance.config.Bind("scale", 1.11f, new ConfigAcceptableRange<float>(0, 10));
	public static Configurable<float> opacity = instance.config.Bind("opacity", 0.7f, new ConfigAcceptableRange<float>(0f, 1f));

	/// <summary>
	/// These have no range, so a drag can store a point off the screen, and the reset button exists
	/// for that case.
	/// </summary>
	public static Configurable<float> posX = instance.config.Bind("posX", 100f);
	public static Configurable<float> posY = instance.config.Bind("posY", 400f);

	public override void Initialize() {
		base.Initialize();

		Tabs = new OpTab[] {
			new (this, ""),
		};
		OpSimpleButton button = new (new(30, 170), new(100, 30), "Reset position");
		// Sets the values back to their defaults. The mod reads them when it next sets up a
		// tracked player.
		button.OnClick += (UIfocusable _) => {
			posX.Value = 100;
			posY.Value = 400;
		};
		Tabs[0].AddItems([
			new OpCheckBox(enabled, new(30, 570)),
			new OpLabel(60, 574, "Show input log."),
			new OpCheckBox(showAll, new(30, 530)),
			new OpLabel(60, 534, "Show all input ticks rather than only ticks where the input changes."),
			new OpCheckBox(showMapInput, new(30, 490)),
			new OpLabel(60, 494, "Show MAP input."),
			new OpUpdown(lines, new(30, 450), 60),
			new OpLabel(110, 454, "Number of lines of input ticks to show."),
			new OpUpdown(scale, new(30, 410), 60, 2),
			new OpLabel(110, 414, "Size of the input log text (fraction of default font size)."),
			new OpUpdown(opacity, new(30, 370), 60, 2),
			new OpLabel(110, 374, "Opacity of the input log text (1.0 is fully opaque)."),
			new OpLabel(30, 294, "You can move the input log by dragging its handle."),
			new OpCheckBox(showHandleWhilePaused, new(30, 250)),
			new OpLabel(60, 254, "Show handle while game is paused."),
			new OpCheckBox(showHandleWhileHovered, new(30, 210)),
			new OpLabel(60, 214, "Show handle while hovered by mouse."),
			button,
			new OpLabel(150, 174, "In case the input log gets moved off the screen and is unreachable."),
		]);
	}
}
