using System.Collections.Generic;
using UnityEngine;
using EZObjectPools;

/// <summary>
/// 오브젝트 풀링용 매니저다.
/// 씬 이동에도 파괴되지 않도록 설정해두었으니 별도로 체크 할 필요가 없다.
/// 사용하고 싶은 오브젝트 풀의 이름을 오브젝트 풀이 선언되어 있는 게임오브젝트상의 원하는 풀이름에 설정해주면 테이블을 만들어서 사용 가능하다.
/// </summary>
public class ObjectPoolManager : MonoBehaviour
{
	/// <summary>
	/// Pools are looked up by PoolName. Two child pools with the same name would make Awake throw,
	/// because Dictionary.Add rejects duplicate keys.
	/// </summary>
	public Dictionary<string, EZObjectPool>	objectPoolTable;

	// An instance of the Singleton
	private static ObjectPoolManager	sInstance;
	public static ObjectPoolManager Instance
	{
		get { return sInstance; }
		private set { }
	}

	public static bool ContainsKeyTable(string name)
	{
		// Needs Awake to have set Instance first. Before that, Instance is null.
		return Instance.objectPoolTable.ContainsKey(name);
	}

	/// <summary>
	/// For a name with no pool, returns false and sets obj to null.
	/// </summary>
	public static bool TryGetNextObject(string name, Vector3 pos, Quaternion rot, out GameObject obj)
	{
		if (ContainsKeyTable(name) == true)
		{
			return Instance.objectPoolTable[name].TryGetNextObject(pos, rot, out obj);
		}

		obj = null;
		return false;
	}
	
	/// <summary>
	/// Does nothing for a name with no pool, with no way to tell that it failed.
	/// </summary>
	public static void TryGetNextObject(string name, Vector3 pos, Quaternion rot)
	{
		if (ContainsKeyTable(name) == true)
		{
			Instance.objectPoolTable[name].TryGetNextObject(pos, rot);
		}
	}

	private void Awake()
	{
		if (sInstance == null)
		{
			// Make the current instance a Singleton
			sInstance = this;

			// Make this object persistent
			DontDestroyOnLoad(gameObject);

			objectPoolTable = new Dictionary<string, EZObjectPool>();
			// Only active child pools are found here, because GetComponentsInChildren skips
			// inactive objects by default.
			EZObjectPool[] pools = GetComponentsInChildren<EZObjectPool>();
			for (int i = 0 ; i < pools.Length; i++)
			{
				objectPoolTable.Add(pools[i].PoolName, pools[i]);
			}
		}
		else
		{
			// Destroy this
			Destroy(gameObject);
			return;
		}
	}

	/// <summary>
	/// Deactivates the objects of every registered pool.
	/// </summary>
	public void AllDisable()
	{
		foreach (var item in objectPoolTable)
		{
			item.Value.AllInActive();
		}
	}
}
