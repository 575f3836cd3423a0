// Stand-in for the Futile sprite library: nodes keep what they are given, nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class FNode {
	public float x, y, alpha = 1, scale = 1;
	public bool isVisible = true;
	public void SetPosition(Vector2 pos) => (x, y) = (pos.x, pos.y);
	public Vector2 GetPosition() => new(x, y);
}

public enum FLabelAlignment { Center, Left, Right }

public class FLabel(string fontName, string text) : FNode {
	public string fontName = fontName, text = text;
	public FLabelAlignment alignment;
}

public class FSprite(string elementName, bool quadType) : FNode {
	public string elementName = elementName;
	public bool quadType = quadType;
	public Color color = Color.white;
	public float width, height;
}

public class FContainer : FNode {
	public List<FNode> children = new();
	/// <summary>
	/// Appends only; Futile's AddChild first removes the node from its old container.
	/// </summary>
	public void AddChild(FNode node) => children.Add(node);
}
