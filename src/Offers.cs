using UnityEngine;
using System;

/// <summary>
/// The skin offered by one level; sorts in level order.
/// </summary>
public class Offers : IComparable<Offers> {

	public string level;
	public int number;
	public bool owned;
	public bool freeOffer;
	public BlockSkin blockSkin;
	public BGSkin bgSkin;
	public SoundSkin soundSkin;
	public TapButtonSkin buttonSkin;

	public int CompareTo(Offers other) {
		return number.CompareTo(other.number);
	}
}
