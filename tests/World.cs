using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh engine world for each test: own PlayerPrefs file, seeded Random, nothing registered.
/// </summary>
public static class World
{
	public static void Fresh(int seed = 1)
	{
		Host.PrefsFile = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N") + ".json");
		Host.Reset();
		Host.Seed(seed);
	}

	/// <summary>Adds a component on a new active object, as a scene would hold it.</summary>
	public static T Make<T>(string name = null) where T : Component
	{
		return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
	}
}
