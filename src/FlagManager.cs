/*
 * Holds flag definitions keyed by id and totals the bonuses of owned flags. Awake builds the
 * dictionary, where a duplicate id throws from Dictionary.Add. RefreshFlagAbility must be called
 * to update the four totals.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlagManager : MonoBehaviour
{
	public static FlagManager Instance;
	public List<FlagInfo> flagList;

	private Dictionary<int, FlagInfo> flagDic = new Dictionary<int, FlagInfo>();

	public float AbilityAttack
	{
		get;
		private set;
	}

	public float AbilityCoolTime
	{
		get;
		private set;
	}

	public float AbilityAcceleration
	{
		get;
		private set;
	}

	public float AbilityRotation
	{
		get;
		private set;
	}

	private void Awake()
	{
		FlagManager.Instance = this;
		foreach (FlagInfo current in this.flagList)
		{
			this.flagDic.Add(current.id, current);
		}
	}

	public bool GetFlagInfo(int flagId, out FlagInfo info)
	{
		if (this.flagDic.ContainsKey(flagId))
		{
			info = this.flagDic[flagId];
			return true;
		}
		info = null;
		return false;
	}

	/// <summary>
	/// Resets the totals, then adds abilityValue for each owned flag other than id 0 under its
	/// ability type; other ability types add nothing.
	/// </summary>
	public void RefreshFlagAbility()
	{
		this.AbilityAttack = 0f;
		this.AbilityCoolTime = 0f;
		this.AbilityAcceleration = 0f;
		this.AbilityRotation = 0f;
		foreach (FlagInfo current in this.flagList)
		{
			if (PlayerInfo.Instance.IsHaveFlag(current.id) && current.id != 0)
			{
				switch (current.abilityType)
				{
				case ESailorAbility.ATTACK:
					this.AbilityAttack += current.abilityValue;
					break;
				case ESailorAbility.COOLTIME:
					this.AbilityCoolTime += current.abilityValue;
					break;
				case ESailorAbility.ACCELERATION:
					this.AbilityAcceleration += current.abilityValue;
					break;
				case ESailorAbility.ROTATION:
					this.AbilityRotation += current.abilityValue;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Grants each island-priced flag the player lacks once ClearIslandCount reaches its price; for
	/// ISLAND flags, price is a count of cleared islands.
	/// </summary>
	public void CheckIslandFlag()
	{
		foreach (FlagInfo flagInfo in this.flagList)
		{
			if (flagInfo.priceType == EFlagPriceType.ISLAND && !PlayerInfo.Instance.IsHaveFlag(flagInfo.id) && PlayerInfo.Instance.ClearIslandCount >= flagInfo.price)
			{
				PlayerInfo.Instance.BuyFlag(flagInfo.id, true);
			}
		}
	}
}
