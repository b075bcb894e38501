/*
 * Swaps the resource path and the use-resources switch for the repository's own folder, reloads
 * every table, checks values from the user level table, and restores both statics in finally so
 * later tests keep their settings.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The packed tables in Resources/ read by the game's own loaders, as the update step loads them.
[Collection("Engine")]
public class DataTableTests
{
	static string RepoRoot()
	{
		// Climbs parent folders from the test binary until one holds Client.csproj; at the
		// filesystem root Path.GetDirectoryName gives null and Path.Combine throws.
		string dir = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "Client.csproj")))
			dir = Path.GetDirectoryName(dir);
		return dir;
	}

	[Fact]
	public void EveryTableLoadsAndTheUserLevelTableGivesTheLobbyItsLevels()
	{
		bool useResources = BuildSetting._useResources;
		string resourcesPath = Engine.ResourcesPath;
		Engine.ResourcesPath = Path.Combine(RepoRoot(), "Resources");
		BuildSetting._useResources = true;
		try
		{
			// Cleared first, so the assertion below shows that this LoadData call set isLoad.
			DataManager.instance.isLoad = false;
			DataManager.instance.LoadData();

			Assert.True(DataManager.instance.isLoad);
			Assert.Equal(10, util.GetUserMaxLevel());
			Assert.Equal(300, DataManager.instance.UserLevelToExp(3));
			Assert.Equal(4, util.GetUserLevel(700));
		}
		finally
		{
			BuildSetting._useResources = useResources;
			Engine.ResourcesPath = resourcesPath;
		}
	}
}
