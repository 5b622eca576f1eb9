using UnityEngine;

// Base of the Galvelio plugin agents: each says what it is.
public abstract class GalvelioPlugin : MonoBehaviour {

	public abstract string Version { get; }
	public abstract string DeveloperName { get; }
	public abstract string Description { get; }
	public abstract string PluginName { get; }
}
