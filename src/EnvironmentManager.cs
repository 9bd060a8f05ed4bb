/*
 * Runs timed world events. Awake starts one cooldown coroutine per non-empty environment list
 * (blue every 194 s, red 86 s, green 68 s) plus one coroutine for ghost and tornado events. A
 * cooldown coroutine activates a random pooled object 200 units from this manager, then waits
 * until the object's InactiveAction reparents it. The ghost and tornado timers live in player data
 * and are saved after each event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnvironmentManager : MonoBehaviour
{
	public static EnvironmentManager Instance;
	[SerializeField]
	private List<EnvironmentObject> typeBlueList = new List<EnvironmentObject>();

	[SerializeField]
	private List<EnvironmentObject> typeRedList = new List<EnvironmentObject>();

	[SerializeField]
	private List<EnvironmentObject> typeGreenList = new List<EnvironmentObject>();

	[SerializeField]
	private GameObject tornadoSrc;

	private const float BLUE_COOLTIME = 194f;

	private const float RED_COOLTIME = 86f;

	private const float GREEN_COOLTIME = 68f;

    private const string KEY_GHOSTSHIP = "GhostShipEvent";

    private void Awake()
	{
		EnvironmentManager.Instance = this;
		if (this.typeBlueList.Count > 0)
		{
			base.StartCoroutine(this.EnvironmentCoolTimeRutine(this.typeBlueList, BLUE_COOLTIME));
		}
		if (this.typeRedList.Count > 0)
		{
			base.StartCoroutine(this.EnvironmentCoolTimeRutine(this.typeRedList, RED_COOLTIME));
		}
		if (this.typeGreenList.Count > 0)
		{
			base.StartCoroutine(this.EnvironmentCoolTimeRutine(this.typeGreenList, GREEN_COOLTIME));
		}
		base.StartCoroutine(this.EtcEnvironmentRutine());
	}

	private IEnumerator EtcEnvironmentRutine()
	{
		// May still be null this early; the loop refetches it.
		ShipBase playerShip = GameManager.Instance.playerShip;
		while (true)
		{
			// Neither timer advances on an island, during a boss fight, or while enemy spawning is
			// paused.
			if (GameManager.Instance.IsInIsland || GameManager.Instance.IsBossFighting || EnemySpawnManager.Instance.isSpawnPause)
			{
				yield return null;
				continue;
			}
			else
			{
				// The tornado timer only grows once the main ship level is 30 or more; the ghost
				// timer always grows.
				if ((int)PlayerInfo.Instance.myData.mainShipLevel >= 30)
				{
					PlayerInfo.Instance.myData.tornadoEventTotalTime += Time.deltaTime;
				}
				PlayerInfo.Instance.myData.ghostEventTotalTime += Time.deltaTime;
				// Every 1600 s of active time, waits 5 seconds, then starts the ghost spawn,
				// subtracts 1600 to keep the remainder, saves, and plays the sound.
				if (PlayerInfo.Instance.myData.ghostEventTotalTime >= 1600f)
				{
					yield return new WaitForSeconds(5f);
					EnemySpawnManager.Instance.SpawnGhost();
					PlayerInfo.Instance.myData.ghostEventTotalTime -= 1600f;
                    PlayerInfo.Instance.SaveData();
					AudioManager.Instance.PlaySFX("ghost_spawn");
				}
				if (playerShip == null)
				{
					playerShip = GameManager.Instance.playerShip;
				}
				else
				{
					// Every 420 s, after a 5 second wait, places 3 to 7 tornadoes, each within 50
					// degrees of the ship's heading and 20 to 80 units away.
					if (PlayerInfo.Instance.myData.tornadoEventTotalTime >= 420f)
					{
						yield return new WaitForSeconds(5f);
						int tornadoCount = UnityEngine.Random.Range(3, 8);
						for (int i = 0; i < tornadoCount; i++)
						{
							Vector3 direction = Quaternion.Euler(0f, UnityEngine.Random.Range(-50f, 50f), 0f) * playerShip.transform.forward;
							Vector3 position = playerShip.transform.position + direction * UnityEngine.Random.Range(20f, 80f);
							UnityEngine.Object.Instantiate<GameObject>(this.tornadoSrc, position, Quaternion.identity);
						}
						PlayerInfo.Instance.myData.tornadoEventTotalTime -= 420f;
						PlayerInfo.Instance.SaveData();
					}
				}
			}
			yield return null;
		}
	}

    private IEnumerator EnvironmentCoolTimeRutine(List<EnvironmentObject> list, float coolTime)
    {
        float totalTime = 0f;
        bool isPause = false;
        while (true)
        {
            // Being on an island resets this timer, so a full cooldown must pass after leaving.
            if (GameManager.Instance.IsInIsland)
            {
                totalTime = 0f;
                yield return null;
                continue;
            }
            // Shared with the callback below. Once an object is active this list stays paused
            // until that object calls InactiveAction.
            if (isPause)
            {
                yield return null;
                continue;
            }
            totalTime += Time.deltaTime;
            if (totalTime > coolTime)
            {
                totalTime -= coolTime;
                int randomIndex = UnityEngine.Random.Range(0, list.Count);
                EnvironmentObject environment = list[randomIndex];
                Vector3 direction = Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f) * Vector3.forward;
                environment.gameObject.SetActive(true);
                environment.transform.position = base.transform.position + direction * 200f;
                // Faces the object back toward the manager, turned 3 to 15 degrees to a random
                // side.
                environment.transform.forward = -(Quaternion.Euler(0f, UnityEngine.Random.Range(3f, 15f) * ((UnityEngine.Random.value <= 0.5f) ? -1f : 1f), 0f) * direction);
                // Detached while active, and reattached under this manager by the callback.
                environment.transform.parent = null;
                environment.InactiveAction = delegate ()
                {
                    environment.transform.parent = base.transform;
                    isPause = false;
                };
                isPause = true;
            }
            yield return null;
        }
    }
}
