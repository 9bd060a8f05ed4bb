/*
 * Pairs an environment id with the prefab that represents it.
 */
using System;
using UnityEngine;

[Serializable]
public class EnvironmentData
{
	public EEnvironment id;

	public GameObject environmentSrc;
}
