/*
 * Holds the game's static tables and its one shared save. The static constructor computes campaign
 * missions, plane prices and upgrades, map unlocks and diamond rewards from compact arrays.
 * gameSave holds the player's progress, which Target.Hit adds kills to. Init builds a fresh save;
 * SaveGame writes it through GameSaveToBytes to GameSave.dat under the persistent data path, and
 * LoadGame reads it back through BytesToGameSave. The two byte methods keep one field order, so a
 * field added to one must be added to the other at the same place.
 */
using System;
using System.IO;
using UnityEngine;

[System.Serializable]
public class GameSave {
	public long funds;
	public long diamonds;
	public int fuel;
	public long fuelTime;
	public bool isAds;
	public int missionStarts, missionCompletes, missionFails, totalDeath;
	public int planeKills, shipKills, carKills, buildingKills;
	public int maxSurvivalKills, maxSurvivalWaves, totalSurvivalKills, totalSurvivalWaves;
	public long totalFundsEarned, totalFundsSpent, totalGoldEarned, totalGoldSpent;
	public float totalPlayTime;
	public double totalDistance;
	public float totalPercent;
	public CampaignSave[] campaignSave;
	public PlaneSave[] planeSave;
	public int[] sceneUnlock;
}

[System.Serializable]
public class CampaignSave {
	public int[] missionState;
}

[System.Serializable]
public class PlaneSave {
	public int state;
	public long finishTime;
	/// <summary>
	/// Four upgrade slots per plane; the byte methods write and read exactly four of each.
	/// </summary>
	public int[] upgradeStage = new int[4];
	public int[] upgradeState = new int[4];
	public long[] upgradeTime = new long[4];
}

[System.Serializable]
public class CampaignData {
	public MissionData[] missionData;
}

[System.Serializable]
public class MissionData {
	public int fuel;
	public long rewardFund;
	public float bonusMul;
	public float PV;
	public long unlockGold;
	public int[] hangerPlanes;
	public int sec_weapon;
}

[System.Serializable]
public class PlaneData {
	/// <summary>
	/// Four spec bars and their matching plus values, plus five upgrade entries, all filled by the
	/// static constructor.
	/// </summary>
	public float[] spec = new float[4];
	public float[] plus = new float[4];
	public long priceFund;
	public long time;
	public UpgradeData[] upgradeData = new UpgradeData[5];
}

[System.Serializable]
public class UpgradeData {
	public long priceFund, priceDiamond, time;
}

[System.Serializable]
public class SceneUnlock {
	public int gameMode, missionID;
}

[System.Serializable]
public class GoldReward {
	public int gameMode, missionID, percent, gold;
}

public static class GameData {
	public static GameSave gameSave;
	public static int maxFuel = 20;
	/// <summary>
	/// Ten minutes in ticks: 10 × 600,000,000 = 6,000,000,000.
	/// </summary>
	public static long fuelTicks = 10 * TimeSpan.TicksPerMinute;
	public static CampaignData[] campaignData;
	public static PlaneData[] planeData;
	public static SceneUnlock[] sceneUnlock;
	public static GoldReward[] goldReward;

	static GameData () {
		// campaigns: training, then growing plane lists (in order of strength) and growing PV
		int[] count = {10, 20, 20};
		// hangerPlanes take a prefix of this order, so plane 13 comes before plane 6.
		int[] order = {0, 1, 2, 3, 4, 5, 13, 6, 7, 8, 9};
		int[] training = {4, 4, 0, 0, 1, 1, 2, 2, 3, 3};
		campaignData = new CampaignData[3];
		for (int c = 0; c < 3; c++) {
			campaignData[c] = new CampaignData();
			campaignData[c].missionData = new MissionData[count[c]];
			for (int m = 0; m < count[c]; m++) {
				MissionData d = new MissionData();
				d.fuel = 2 + c;
				// E.g. campaign 1, mission 3: 3 × 1000 + 250 × 2 × 3 = 4500.
				d.rewardFund = (1 + 2 * c) * 1000 + 250 * (c + 1) * m;
				d.bonusMul = 0.5f;
				// E.g. campaign 2, mission 5: 40 + 10 = 50.
				d.PV = 20 * c + 2 * m;
				d.unlockGold = 10 * (c + 1);
				// Training gets 1 plane. Campaign 1 starts at 2 and gains one every four missions,
				// reaching 6 at mission 19. Campaign 2 starts at 7 and reaches 11 at mission 19,
				// which is the whole order list.
				d.hangerPlanes = new int[c == 0 ? 1 : c == 1 ? 2 + m / 4 : 7 + m / 4];
				Array.Copy(order, d.hangerPlanes, d.hangerPlanes.Length);
				// Training missions take their weapon from the table; the other campaigns cycle 0
				// to 3.
				d.sec_weapon = c == 0 ? training[m] : m % 4;
				campaignData[c].missionData[m] = d;
			}
		}

		// planes 0..13 (10-12 helicopters): four spec bars, tier sets price and times
		float[] spec = {
			.30f, .20f, .25f, .25f,  .30f, .35f, .35f, .32f,  .38f, .30f, .30f, .34f,
			.40f, .45f, .40f, .39f,  .45f, .38f, .42f, .39f,  .48f, .52f, .50f, .46f,
			.60f, .55f, .58f, .55f,  .55f, .60f, .55f, .58f,  .70f, .62f, .65f, .63f,
			.62f, .70f, .63f, .65f,  .35f, .55f, .55f, .51f,  .40f, .62f, .65f, .61f,
			.45f, .70f, .75f, .70f,  .52f, .46f, .50f, .48f
		};
		// The tier of each plane picks its price and its time.
		int[] tier = {0, 1, 1, 2, 2, 3, 4, 4, 5, 5, 3, 4, 5, 3};
		long[] price = {0, 20000, 50000, 100000, 200000, 400000};
		planeData = new PlaneData[14];
		for (int p = 0; p < 14; p++) {
			PlaneData d = new PlaneData();
			bool heli = p >= 10 && p <= 12;
			for (int i = 0; i < 4; i++) {
				d.spec[i] = spec[4 * p + i];
				// plus is a tenth of the gap to 1, e.g. spec 0.30 gives 0.07; helicopters get 0.
				d.plus[i] = heli ? 0f : (1f - d.spec[i]) / 10f;
			}
			d.priceFund = price[tier[p]];
			// Tier × 30 minutes in ticks, so tier 0 is free and takes no time.
			d.time = tier[p] * 30 * TimeSpan.TicksPerMinute;
			for (int k = 0; k < 5; k++) {
				d.upgradeData[k] = new UpgradeData();
				// The first four upgrades cost funds, e.g. tier 2, upgrade 3 costs 1000 × 3 × 4 =
				// 12000; the fifth costs only diamonds, 10 + 5 × tier.
				d.upgradeData[k].priceFund = k < 4 ? 1000 * (tier[p] + 1) * (k + 1) : 0;
				d.upgradeData[k].priceDiamond = k < 4 ? 0 : 10 + 5 * tier[p];
				// Times grow 10, 20, 30, 40, 50 minutes.
				d.upgradeData[k].time = (k + 1) * 10 * TimeSpan.TicksPerMinute;
			}
			planeData[p] = d;
		}

		// maps: map 0 is open from the start, the others open when that mission is passed
		int[] maps = {-1, -1, 0, 9, 1, 9, 1, 19, 2, 9, 2, 19};
		sceneUnlock = new SceneUnlock[6];
		// The table holds (gameMode, missionID) pairs, e.g. map 1 reads (0, 9).
		for (int s = 0; s < 6; s++) {
			sceneUnlock[s] = new SceneUnlock();
			sceneUnlock[s].gameMode = maps[2 * s];
			sceneUnlock[s].missionID = maps[2 * s + 1];
		}

		// diamonds for campaign progress: gameMode, missions passed, gold (none at 5 passed: MenuControl.UpdateReward shows its hint there)
		int[] gold = {0, 3, 10, 0, 10, 20, 1, 4, 10, 1, 10, 20, 1, 15, 30, 1, 20, 50, 2, 4, 20, 2, 10, 30, 2, 15, 50, 2, 20, 100};
		// 30 numbers taken in triples give 10 rewards.
		goldReward = new GoldReward[gold.Length / 3];
		for (int g = 0; g < goldReward.Length; g++) {
			goldReward[g] = new GoldReward();
			goldReward[g].gameMode = gold[3 * g];
			// The count of missions passed becomes the index of the last mission needed: 3 passed
			// gives missionID 2.
			goldReward[g].missionID = gold[3 * g + 1] - 1;
			// Integer percent of that campaign: campaign 1 with 15 passed gives 15 × 100 / 20 =
			// 75.
			goldReward[g].percent = gold[3 * g + 1] * 100 / count[gold[3 * g]];
			goldReward[g].gold = gold[3 * g + 2];
		}
	}

	public static void Init () {
		gameSave = new GameSave();
		gameSave.funds = 10000;
		gameSave.diamonds = 50;
		gameSave.fuel = maxFuel;
		// Set ten minutes past now, in absolute UTC ticks.
		gameSave.fuelTime = DateTime.UtcNow.Ticks + fuelTicks;
		gameSave.isAds = true;
		gameSave.campaignSave = new CampaignSave[campaignData.Length];
		for (int c = 0; c < campaignData.Length; c++) {
			gameSave.campaignSave[c] = new CampaignSave();
			gameSave.campaignSave[c].missionState = new int[campaignData[c].missionData.Length];
			// Mission 0 starts at 0 and every later one at -1; MenuMission shows sprite state + 1,
			// so -1 picks the first sprite.
			for (int m = 1; m < gameSave.campaignSave[c].missionState.Length; m++) {
				gameSave.campaignSave[c].missionState[m] = -1;
			}
		}
		gameSave.planeSave = new PlaneSave[planeData.Length];
		for (int p = 0; p < planeData.Length; p++) {
			gameSave.planeSave[p] = new PlaneSave();
		}
		// Only plane 0 starts at state 1, and only map 0 is marked 1.
		gameSave.planeSave[0].state = 1;
		gameSave.sceneUnlock = new int[sceneUnlock.Length];
		gameSave.sceneUnlock[0] = 1;
	}

	public static void LoadGame () {
		string path = Application.persistentDataPath + "/GameSave.dat";
		// With no file, gameSave keeps what it had, which is null unless Init ran.
		if (File.Exists(path)) {
			BytesToGameSave(File.ReadAllBytes(path));
		}
	}

	public static void SaveGame () {
		File.WriteAllBytes(Application.persistentDataPath + "/GameSave.dat", GameSaveToBytes());
	}

	public static byte[] GameSaveToBytes () {
		MemoryStream stream = new MemoryStream();
		BinaryWriter w = new BinaryWriter(stream);
		GameSave s = gameSave;
		w.Write(s.funds);
		w.Write(s.diamonds);
		w.Write(s.fuel);
		w.Write(s.fuelTime);
		w.Write(s.isAds);
		// Twelve counters, in the order BytesToGameSave reads them.
		foreach (int v in new int[] {s.missionStarts, s.missionCompletes, s.missionFails, s.totalDeath,
			s.planeKills, s.shipKills, s.carKills, s.buildingKills,
			s.maxSurvivalKills, s.maxSurvivalWaves, s.totalSurvivalKills, s.totalSurvivalWaves}) {
			w.Write(v);
		}
		w.Write(s.totalFundsEarned);
		w.Write(s.totalFundsSpent);
		w.Write(s.totalGoldEarned);
		w.Write(s.totalGoldSpent);
		w.Write(s.totalPlayTime);
		w.Write(s.totalDistance);
		w.Write(s.totalPercent);
		// Arrays go out with their length first, so the reader can size them from the file.
		w.Write(s.campaignSave.Length);
		foreach (CampaignSave c in s.campaignSave) {
			WriteInts(w, c.missionState);
		}
		w.Write(s.planeSave.Length);
		foreach (PlaneSave p in s.planeSave) {
			w.Write(p.state);
			w.Write(p.finishTime);
			for (int k = 0; k < 4; k++) {
				w.Write(p.upgradeStage[k]);
				w.Write(p.upgradeState[k]);
				w.Write(p.upgradeTime[k]);
			}
		}
		WriteInts(w, s.sceneUnlock);
		// Closing flushes the writer; MemoryStream.ToArray still works after the stream is closed.
		w.Close();
		return stream.ToArray();
	}

	public static void BytesToGameSave (byte[] data) {
		// Reads the same layout in the same order. Short data throws EndOfStreamException part way
		// through, before gameSave is replaced at the end.
		BinaryReader r = new BinaryReader(new MemoryStream(data));
		GameSave s = new GameSave();
		s.funds = r.ReadInt64();
		s.diamonds = r.ReadInt64();
		s.fuel = r.ReadInt32();
		s.fuelTime = r.ReadInt64();
		s.isAds = r.ReadBoolean();
		s.missionStarts = r.ReadInt32();
		s.missionCompletes = r.ReadInt32();
		s.missionFails = r.ReadInt32();
		s.totalDeath = r.ReadInt32();
		s.planeKills = r.ReadInt32();
		s.shipKills = r.ReadInt32();
		s.carKills = r.ReadInt32();
		s.buildingKills = r.ReadInt32();
		s.maxSurvivalKills = r.ReadInt32();
		s.maxSurvivalWaves = r.ReadInt32();
		s.totalSurvivalKills = r.ReadInt32();
		s.totalSurvivalWaves = r.ReadInt32();
		s.totalFundsEarned = r.ReadInt64();
		s.totalFundsSpent = r.ReadInt64();
		s.totalGoldEarned = r.ReadInt64();
		s.totalGoldSpent = r.ReadInt64();
		s.totalPlayTime = r.ReadSingle();
		s.totalDistance = r.ReadDouble();
		s.totalPercent = r.ReadSingle();
		s.campaignSave = new CampaignSave[r.ReadInt32()];
		for (int c = 0; c < s.campaignSave.Length; c++) {
			s.campaignSave[c] = new CampaignSave();
			s.campaignSave[c].missionState = ReadInts(r);
		}
		s.planeSave = new PlaneSave[r.ReadInt32()];
		for (int p = 0; p < s.planeSave.Length; p++) {
			s.planeSave[p] = new PlaneSave();
			s.planeSave[p].state = r.ReadInt32();
			s.planeSave[p].finishTime = r.ReadInt64();
			for (int k = 0; k < 4; k++) {
				s.planeSave[p].upgradeStage[k] = r.ReadInt32();
				s.planeSave[p].upgradeState[k] = r.ReadInt32();
				s.planeSave[p].upgradeTime[k] = r.ReadInt64();
			}
		}
		s.sceneUnlock = ReadInts(r);
		r.Close();
		gameSave = s;
	}

	static void WriteInts (BinaryWriter w, int[] a) {
		w.Write(a.Length);
		foreach (int v in a) {
			w.Write(v);
		}
	}

	static int[] ReadInts (BinaryReader r) {
		int[] a = new int[r.ReadInt32()];
		for (int i = 0; i < a.Length; i++) {
			a[i] = r.ReadInt32();
		}
		return a;
	}
}
