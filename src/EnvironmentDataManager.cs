/*
 * Indexes the inspector's environmentList by id, using EEnvironmentComparer, so objects can be
 * looked up by EEnvironment. For duplicate ids the first entry wins, and unknown ids return null.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnvironmentDataManager : MonoBehaviour
{
	public static EnvironmentDataManager Instance;
	public List<EnvironmentData> environmentList = new List<EnvironmentData>();

	private Dictionary<EEnvironment, EnvironmentData> environmentDic = new Dictionary<EEnvironment, EnvironmentData>(new EEnvironmentComparer());

	private void Awake()
	{
		EnvironmentDataManager.Instance = this;
		this.AddDictionaryList();
	}

	/// <summary>
	/// Rebuilds from scratch, so it can be called again after environmentList changes.
	/// </summary>
	public void AddDictionaryList()
	{
		this.environmentDic.Clear();
		foreach (EnvironmentData current in this.environmentList)
		{
			if (!this.environmentDic.ContainsKey(current.id))
			{
				this.environmentDic.Add(current.id, current);
			}
		}
	}

	public EnvironmentData GetEnvironmentData(EEnvironment id)
	{
		if (!this.environmentDic.ContainsKey(id))
		{
			return null;
		}
		return this.environmentDic[id];
	}
}
