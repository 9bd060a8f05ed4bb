/*
 * Inspector data for one flag: its look, the ability bonus it grants, and its price.
 */
using System;
using UnityEngine;

[Serializable]
public class FlagInfo
{
	public int id;

	public Texture flagTexture;

	public Material flagMaterial;

	public ESailorAbility abilityType;

	public float abilityValue;

	public EFlagPriceType priceType;

	public int price = 10;
}
