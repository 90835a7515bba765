/*
 * Checks that two PRNG instances built with the same seed draw the same 50 values, that Reset
 * replays them, and that SaveLog writes its file.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class PRNGTests
{
	[Fact]
	public void SameSeedGivesSameSequence()
	{
		PRNG a = new PRNG(false, 1234UL, "testA"), b = new PRNG(false, 1234UL, "testB");
		int[] first = new int[50];
		for (int i = 0; i < first.Length; i++)
		{
			first[i] = a.Range(0, 1000);
			Assert.Equal(first[i], b.Range(0, 1000));
		}
		a.Reset();
		for (int i = 0; i < first.Length; i++)
			Assert.Equal(first[i], a.Range(0, 1000));
		a.SaveLog();
		Assert.True(File.Exists(Application.dataPath + "/../PRNG-logs/testA.txt"));
	}
}
