/*
 * Base ScriptableObject whose virtual Sync does nothing unless a subclass overrides it.
 */
using UnityEngine;

public class ConfigObject : ScriptableObject {
	public virtual void Sync() {}
}
