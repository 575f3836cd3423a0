// Stand-in for the BepInEx mod loader: the plug-in attribute and base class that the mod derives from.
using System;

namespace BepInEx;

[AttributeUsage(AttributeTargets.Class)]
public class BepInPlugin(string guid, string name, string version) : Attribute {
	public string GUID = guid, Name = name, Version = version;
}

public class BaseUnityPlugin {
}
