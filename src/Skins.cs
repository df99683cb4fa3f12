using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// All skins of the game by kind; offers index these lists.
/// </summary>
public class Skins : ScriptableObject {

	public List<BlockSkin> blockSkins = new List<BlockSkin>();
	public List<BGSkin> bgSkins = new List<BGSkin>();
	public List<SoundSkin> soundSkins = new List<SoundSkin>();
	public List<TapButtonSkin> tapButtonSkins = new List<TapButtonSkin>();
}
