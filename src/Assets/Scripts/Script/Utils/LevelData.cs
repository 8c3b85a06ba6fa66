/*
 * Builds the story's stage table once, in a static list, and answers lookups by level and stage
 * number. The static constructor runs FillLevelData before the class is first used. That method
 * appends 32 LevelDetails in play order: level 1 stages 1 to 10, level 2 stages 1 to 10, then
 * level 3 stages 1 to 12. getLevelInfo scans the list and falls back to its first entry. A caller
 * takes the entry it gets and indexes its arrays by challenge.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelData : MonoBehaviour
{
	/// <summary>
	/// Shared by every LevelData and public, so any code can add, remove or reorder entries;
	/// getLevelInfo's fallback is whatever sits at index 0.
	/// </summary>
	public static List<LevelDetails> levels;

	/// <summary>
	/// Runs once, before the first LevelData is created or levels is read, so lookups never see an
	/// empty list. If FillLevelData threw here, every later use of the type would throw
	/// TypeInitializationException.
	/// </summary>
	static LevelData(){
		levels = new List<LevelDetails>();

		// Must come after the list is created, since FillLevelData only appends to it.
		FillLevelData ();
	}

	/// <summary>
	/// Appends one entry per stage. The values follow fixed patterns across the whole table. Bronze
	/// passingPoint starts at 200 and rises by 100 per entry, and silver and gold add 200 and 400
	/// to it. starThreshold is 1.5 and 2 times the bronze passing point. For 2-1, the eleventh
	/// entry: bronze is 200 + 10 × 100 = 1200, silver and gold are 1400 and 1600, and the
	/// thresholds are 1800 and 2400.
	/// </summary>
	private static void FillLevelData(){
		// Entry 1-1 must stay first, because getLevelInfo returns it for any pair it cannot find.
		// Normal entries share this shape: 10, 8 and 6 balls, timer -1 for each challenge, and 6
		// targets per challenge (3+2+1 for bronze and silver, 2+2+2 for gold).
		levels.Add (new LevelDetails(1, 1)
		{
			ballAmts = new int[] { 10, 8, 6 },
			timer = new int[] { -1, -1, -1 },
			passingPoint = new int[] { 200, 400, 600 },
			starThreshold = new int[] { 300, 400 },
			challengeTypes = new string[] { "normal", "normal", "normal" },
			targetAmtsNear = new int[] { 3, 3, 2 },
			targetAmtsMedium = new int[] { 2, 2, 2 },
			targetAmtsFar = new int[] { 1, 1, 2 },
			screenShotName = "screenshot_1_1"
		});
		levels.Add (new LevelDetails(1, 2)
		{
			ballAmts = new int[] { 10, 8, 6 },
			timer = new int[] { -1, -1, -1 },
			passingPoint = new int[] { 300, 500, 700 },
			starThreshold = new int[] { 450, 600 },
			challengeTypes = new string[] { "normal", "normal", "normal" },
			targetAmtsNear = new int[] { 3, 3, 2 },
			targetAmtsMedium = new int[] { 2, 2, 2 },
			targetAmtsFar = new int[] { 1, 1, 2 },
			screenShotName = "screenshot_1_2"
		});
		levels.Add (new LevelDetails(1, 3)
		{
			ballAmts = new int[] { 10, 8, 6 },
			timer = new int[] { -1, -1, -1 },
			passingPoint = new int[] { 400, 600, 800 },
			starThreshold = new int[] { 600, 800 },
			challengeTypes = new string[] { "normal", "normal", "normal" },
			targetAmtsNear = new int[] { 3, 3, 2 },
			targetAmtsMedium = new int[] { 2, 2, 2 },
			targetAmtsFar = new int[] { 1, 1, 2 },
			screenShotName = "screenshot_1_3"
		});
		levels.Add (new LevelDetails(1, 4)
		{
			ballAmts = new int[] { 10, 8, 6 },
			timer = new int[] { -1, -1, -1 },
			passingPoint = new int[] { 500, 700, 900 },
			starThreshold = new int[] { 750, 1000 },
			challengeTypes = new string[] { "normal", "normal", "normal" },
			targetAmtsNear = new int[] { 3, 3, 2 },
			targetAmtsMedium = new int[] { 2, 2, 2 },
			targetAmtsFar = new int[] { 1, 1, 2 },
			screenShotName = "screenshot_1_4"
		});
		// First timed entry. Every timeAttack, timedSkeeball or timedProgressive entry has
		// ballAmts of -5 for each challenge and timers of 60, 50 and 40, so each harder challenge
		// gets 10 less; untimed entries carry -1 timers.
		levels.Add (new LevelDetails(1, 5)
		{
			ballAmts = new int[] { -5, -5, -5 },
			timer = new int[] { 60, 50, 40 },
			passingPoint = new int[] { 600, 800, 1000 },
			starThreshold = new int[] { 900, 1200 },
			challengeTypes = new string[] { "timeAttack", "timeAttack", "timeAttack" },
			targetAmtsNear = new int[] { 3, 3, 2 },
			targetAmtsMedium = new int[] { 2, 2, 2 },
			targetAmtsFar = new int[] { 1, 1, 2 },
			screenShotName = "screenshot_1_5"
		});
		levels.Add (new LevelDetails(1, 6)
		{
			ballAmts = new int[] { 10, 8, 6 },
			timer = new int[] { -1, -1, -1 },
			passingPoint = new int[] { 700, 900, 1100 },
			starThreshold = new int[] { 1050, 1400 },
			challengeTypes = new string[] { "normal", "normal", "normal" },
			targetAmtsNear = new int[] { 3, 3, 2 },
			targetAmtsMedium = new int[] { 2, 2, 2 },
			targetAmtsFar = new int[] { 1, 1, 2 },
			screenShotName = "screenshot_1_6"
		});
		// First progressive entry. Untimed progressive entries alone get 12, 10 and 8 balls, two
		// more per challenge than normal ones.
		levels.Add (new LevelDetails(1, 7)
		{
			ballAmts = new int[] { 12, 10, 8 },
			timer = new int[] { -1, -1, -1 },
			passingPoint = new int[] { 800, 1000, 1200 },
			starThreshold = new int[] { 1200, 1600 },
			challengeTypes = new string[] { "progressive", "progressive", "progressive" },
			targetAmtsNear = new int[] { 3, 3, 2 },
			targetAmtsMedium = new int[] { 2, 2, 2 },
			targetAmtsFar = new int[] { 1, 1, 2 },
			screenShotName = "screenshot_1_7"
		});
		levels.Add (new LevelDetails(1, 8)
		{
			ballAmts = new int[] { 10, 8, 6 },
			timer = new int[] { -1, -1, -1 },
			passingPoint = new int[] { 900, 1100, 1300 },
			starThreshold = new int[] { 1350, 1800 },
			challengeTypes = new string[] { "normal", "normal", "normal" },
			targetAmtsNear = new int[] { 3, 3, 2 },
			targetAmtsMedium = new int[] { 2, 2, 2 },
			targetAmtsFar = new int[] { 1, 1, 2 },
			screenShotName = "screenshot_1_8"
		});
		levels.Add (new LevelDetails(1, 9)
		{
			ballAmts = new int[] { 10, 8, 6 },
			timer = new int[] { -1, -1, -1 },
			passingPoint = new int[] { 1000, 1200, 1400 },
			starThreshold = new int[] { 1500, 2000 },
			challengeTypes = new string[] { "normal", "normal", "normal" },
			targetAmtsNear = new int[] { 3, 3, 2 },
			targetAmtsMedium = new int[] { 2, 2, 2 },
			targetAmtsFar = new int[] { 1, 1, 2 },
			screenShotName = "screenshot_1_9"
		});
		// Closes level 1 at ten stages. The next entry starts level 2, but the passing point keeps
		// the same climb of 100, from 1100 here to 1200 there.
		levels.Add (new LevelDetails(1, 10)
		{
			ballAmts = new int[] { -5, -5, -5 },
			timer = new int[] { 60, 50, 40 },
			passingPoint = new int[] { 1100, 1300, 1500 },
			starThreshold = new int[] { 1650, 2200 },
			challengeTypes = new string[] { "timeAttack", "timeAttack", "timeAttack" },
			targetAmtsNear = new int[] { 3, 3, 2 },
			targetAmtsMedium = new int[] { 2, 2, 2 },
			targetAmtsFar = new int[] { 1, 1, 2 },
			screenShotName = "screenshot_1_10"
		});
		levels.Add (new LevelDetails(2, 1)
		{
			ballAmts = new int[] { 10, 8, 6 },
			timer = new int[] { -1, -1, -1 },
			passingPoint = new int[] { 1200, 1400, 1600 },
			starThreshold = new int[] { 1800, 2400 },
			challengeTypes = new string[] { "normal", "normal", "normal" },
			targetAmtsNear = new int[] { 3, 3, 2 },
			targetAmtsMedium = new int[] { 2, 2, 2 },
			targetAmtsFar = new int[] { 1, 1, 2 },
			screenShotName = "screenshot_2_1"
		});
		levels.Add (new LevelDetails(2, 2)
		{
			ballAmts = new int[] { 10, 8, 6 },
			timer = new int[] { -1, -1, -1 },
			passingPoint = new int[] { 1300, 1500, 1700 },
			starThreshold = new int[] { 1950, 2600 },
			challengeTypes = new string[] { "normal", "normal", "normal" },
			targetAmtsNear = new int[] { 3, 3, 2 },
			targetAmtsMedium = new int[] { 2, 2, 2 },
			targetAmtsFar = new int[] { 1, 1, 2 },
			screenShotName = "screenshot_2_2"
		});
		// All three challenges of each entry share one challenge type string; only the counts and
		// limits change with the challenge.
		levels.Add (new LevelDetails(2, 3)
		{
			ballAmts = new int[] { -5, -5, -5 },
			timer = new int[] { 60, 50, 40 },
			passingPoint = new int[] { 1400, 1600, 1800 },
			starThreshold = new int[] { 2100, 2800 },
			challengeTypes = new string[] { "timedSkeeball", "timedSkeeball", "timedSkeeball" },
			targetAmtsNear = new int[] { 3, 3, 2 },
			targetAmtsMedium = new int[] { 2, 2, 2 },
			targetAmtsFar = new int[] { 1, 1, 2 },
			screenShotName = "screenshot_2_3"
		});
		levels.Add (new LevelDetails(2, 4)
		{
			ballAmts = new int[] { 10, 8, 6 },
			timer = new int[] { -1, -1, -1 },
			passingPoint = new int[] { 1500, 1700, 1900 },
			starThreshold = new int[] { 2250, 3000 },
			challengeTypes = new string[] { "normal", "normal", "normal" },
			targetAmtsNear = new int[] { 3, 3, 2 },
			targetAmtsMedium = new int[] { 2, 2, 2 },
			targetAmtsFar = new int[] { 1, 1, 2 },
			screenShotName = "screenshot_2_4"
		});
		levels.Add (new LevelDetails(2, 5)
		{
			ballAmts = new int[] { 12, 10, 8 },
			timer = new int[] { -1, -1, -1 },
			passingPoint = new int[] { 1600, 1800, 2000 },
			starThreshold = new int[] { 2400, 3200 },
			challengeTypes = new string[] { "progressive", "progressive", "progressive" },
			targetAmtsNear = new int[] { 3, 3, 2 },
			targetAmtsMedium = new int[] { 2, 2, 2 },
			targetAmtsFar = new int[] { 1, 1, 2 },
			screenShotName = "screenshot_2_5"
		});
		levels.Add (new LevelDetails(2, 6)
		{
			ballAmts = new int[] { -5, -5, -5 },
			timer = new int[] { 60, 50, 40 },
			passingPoint = new int[] { 1700, 1900, 2100 },
			starThreshold = new int[] { 2550, 3400 },
			challengeTypes = new string[] { "timeAttack", "timeAttack", "timeAttack" },
			targetAmtsNear = new int[] { 3, 3, 2 },
			targetAmtsMedium = new int[] { 2, 2, 2 },
			targetAmtsFar = new int[] { 1, 1, 2 },
			screenShotName = "screenshot_2_6"
		});
		levels.Add (new LevelDetails(2, 7)
		{
			ballAmts = new int[] { 10, 8, 6 },
			timer = new int[] { -1, -1, -1 },
			passingPoint = new int[] { 1800, 2000, 2200 },
			starThreshold = new int[] { 2700, 3600 },
			challengeTypes = new string[] { "normal", "normal", "normal" },
			targetAmtsNear = new int[] { 3, 3, 2 },
			targetAmtsMedium = new int[] { 2, 2, 2 },
			targetAmtsFar = new int[] { 1, 1, 2 },
			screenShotName = "screenshot_2_7"
		});
		levels.Add (new LevelDetails(2, 8)
		{
			ballAmts = new int[] { 10, 8, 6 },
			timer = new int[] { -1, -1, -1 },
			passingPoint = new int[] { 1900, 2100, 2300 },
			starThreshold = new int[] { 2850, 3800 },
			challengeTypes = new string[] { "normal", "normal", "normal" },
			targetAmtsNear = new int[] { 3, 3, 2 },
			targetAmtsMedium = new int[] { 2, 2, 2 },
			targetAmtsFar = new int[] { 1, 1, 2 },
			screenShotName = "screenshot_2_8"
		});
		levels.Add (new LevelDetails(2, 9)
		{
			ballAmts = new int[] { 10, 8, 6 },
			timer = new int[] { -1, -1, -1 },
			passingPoint = new int[] { 2000, 2200, 2400 },
			starThreshold = new int[] { 3000, 4000 },
			challengeTypes = new string[] { "normal", "normal", "normal" },
			targetAmtsNear = new int[] { 3, 3, 2 },
			targetAmtsMedium = new int[] { 2, 2, 2 },
			targetAmtsFar = new int[] { 1, 1, 2 },
			screenShotName = "screenshot_2_9"
		});
		// timedProgressive appears only here and at 3-5, both times with the timed values rather
		// than the 12, 10 and 8 balls of untimed progressive.
		levels.Add (new LevelDetails(2, 10)
		{
			ballAmts = new int[] { -5, -5, -5 },
			timer = new int[] { 60, 50, 40 },
			passingPoint = new int[] { 2100, 2300, 2500 },
			starThreshold = new int[] { 3150, 4200 },
			challengeTypes = new string[] { "timedProgressive", "timedProgressive", "timedProgressive" },
			targetAmtsNear = new int[] { 3, 3, 2 },
			targetAmtsMedium = new int[] { 2, 2, 2 },
			targetAmtsFar = new int[] { 1, 1, 2 },
			screenShotName = "screenshot_2_10"
		});
		// Level 3 starts here; it is the only level with more than ten stages, so its stage
		// numbers run up to 12.
		levels.Add (new LevelDetails(3, 1)
		{
			ballAmts = new int[] { 10, 8, 6 },
			timer = new int[] { -1, -1, -1 },
			passingPoint = new int[] { 2200, 2400, 2600 },
			starThreshold = new int[] { 3300, 4400 },
			challengeTypes = new string[] { "normal", "normal", "normal" },
			targetAmtsNear = new int[] { 3, 3, 2 },
			targetAmtsMedium = new int[] { 2, 2, 2 },
			targetAmtsFar = new int[] { 1, 1, 2 },
			screenShotName = "screenshot_3_1"
		});
		levels.Add (new LevelDetails(3, 2)
		{
			ballAmts = new int[] { -5, -5, -5 },
			timer = new int[] { 60, 50, 40 },
			passingPoint = new int[] { 2300, 2500, 2700 },
			starThreshold = new int[] { 3450, 4600 },
			challengeTypes = new string[] { "timeAttack", "timeAttack", "timeAttack" },
			targetAmtsNear = new int[] { 3, 3, 2 },
			targetAmtsMedium = new int[] { 2, 2, 2 },
			targetAmtsFar = new int[] { 1, 1, 2 },
			screenShotName = "screenshot_3_2"
		});
		levels.Add (new LevelDetails(3, 3)
		{
			ballAmts = new int[] { 12, 10, 8 },
			timer = new int[] { -1, -1, -1 },
			passingPoint = new int[] { 2400, 2600, 2800 },
			starThreshold = new int[] { 3600, 4800 },
			challengeTypes = new string[] { "progressive", "progressive", "progressive" },
			targetAmtsNear = new int[] { 3, 3, 2 },
			targetAmtsMedium = new int[] { 2, 2, 2 },
			targetAmtsFar = new int[] { 1, 1, 2 },
			screenShotName = "screenshot_3_3"
		});
		levels.Add (new LevelDetails(3, 4)
		{
			ballAmts = new int[] { 10, 8, 6 },
			timer = new int[] { -1, -1, -1 },
			passingPoint = new int[] { 2500, 2700, 2900 },
			starThreshold = new int[] { 3750, 5000 },
			challengeTypes = new string[] { "normal", "normal", "normal" },
			targetAmtsNear = new int[] { 3, 3, 2 },
			targetAmtsMedium = new int[] { 2, 2, 2 },
			targetAmtsFar = new int[] { 1, 1, 2 },
			screenShotName = "screenshot_3_4"
		});
		levels.Add (new LevelDetails(3, 5)
		{
			ballAmts = new int[] { -5, -5, -5 },
			timer = new int[] { 60, 50, 40 },
			passingPoint = new int[] { 2600, 2800, 3000 },
			starThreshold = new int[] { 3900, 5200 },
			challengeTypes = new string[] { "timedProgressive", "timedProgressive", "timedProgressive" },
			targetAmtsNear = new int[] { 3, 3, 2 },
			targetAmtsMedium = new int[] { 2, 2, 2 },
			targetAmtsFar = new int[] { 1, 1, 2 },
			screenShotName = "screenshot_3_5"
		});
		levels.Add (new LevelDetails(3, 6)
		{
			ballAmts = new int[] { 10, 8, 6 },
			timer = new int[] { -1, -1, -1 },
			passingPoint = new int[] { 2700, 2900, 3100 },
			starThreshold = new int[] { 4050, 5400 },
			challengeTypes = new string[] { "normal", "normal", "normal" },
			targetAmtsNear = new int[] { 3, 3, 2 },
			targetAmtsMedium = new int[] { 2, 2, 2 },
			targetAmtsFar = new int[] { 1, 1, 2 },
			screenShotName = "screenshot_3_6"
		});
		levels.Add (new LevelDetails(3, 7)
		{
			ballAmts = new int[] { -5, -5, -5 },
			timer = new int[] { 60, 50, 40 },
			passingPoint = new int[] { 2800, 3000, 3200 },
			starThreshold = new int[] { 4200, 5600 },
			challengeTypes = new string[] { "timeAttack", "timeAttack", "timeAttack" },
			targetAmtsNear = new int[] { 3, 3, 2 },
			targetAmtsMedium = new int[] { 2, 2, 2 },
			targetAmtsFar = new int[] { 1, 1, 2 },
			screenShotName = "screenshot_3_7"
		});
		levels.Add (new LevelDetails(3, 8)
		{
			ballAmts = new int[] { 10, 8, 6 },
			timer = new int[] { -1, -1, -1 },
			passingPoint = new int[] { 2900, 3100, 3300 },
			starThreshold = new int[] { 4350, 5800 },
			challengeTypes = new string[] { "normal", "normal", "normal" },
			targetAmtsNear = new int[] { 3, 3, 2 },
			targetAmtsMedium = new int[] { 2, 2, 2 },
			targetAmtsFar = new int[] { 1, 1, 2 },
			screenShotName = "screenshot_3_8"
		});
		levels.Add (new LevelDetails(3, 9)
		{
			ballAmts = new int[] { 12, 10, 8 },
			timer = new int[] { -1, -1, -1 },
			passingPoint = new int[] { 3000, 3200, 3400 },
			starThreshold = new int[] { 4500, 6000 },
			challengeTypes = new string[] { "progressive", "progressive", "progressive" },
			targetAmtsNear = new int[] { 3, 3, 2 },
			targetAmtsMedium = new int[] { 2, 2, 2 },
			targetAmtsFar = new int[] { 1, 1, 2 },
			screenShotName = "screenshot_3_9"
		});
		levels.Add (new LevelDetails(3, 10)
		{
			ballAmts = new int[] { 10, 8, 6 },
			timer = new int[] { -1, -1, -1 },
			passingPoint = new int[] { 3100, 3300, 3500 },
			starThreshold = new int[] { 4650, 6200 },
			challengeTypes = new string[] { "normal", "normal", "normal" },
			targetAmtsNear = new int[] { 3, 3, 2 },
			targetAmtsMedium = new int[] { 2, 2, 2 },
			targetAmtsFar = new int[] { 1, 1, 2 },
			screenShotName = "screenshot_3_10"
		});
		// Bronze here is 3200 = 200 + 30 × 100 for this 31st entry, so the stars come at 4800 and
		// 6400.
		levels.Add (new LevelDetails(3, 11)
		{
			ballAmts = new int[] { -5, -5, -5 },
			timer = new int[] { 60, 50, 40 },
			passingPoint = new int[] { 3200, 3400, 3600 },
			starThreshold = new int[] { 4800, 6400 },
			challengeTypes = new string[] { "timedSkeeball", "timedSkeeball", "timedSkeeball" },
			targetAmtsNear = new int[] { 3, 3, 2 },
			targetAmtsMedium = new int[] { 2, 2, 2 },
			targetAmtsFar = new int[] { 1, 1, 2 },
			screenShotName = "screenshot_3_11"
		});
		// Last entry, with the highest bronze passing point in the table, 3300.
		levels.Add (new LevelDetails(3, 12)
		{
			ballAmts = new int[] { 10, 8, 6 },
			timer = new int[] { -1, -1, -1 },
			passingPoint = new int[] { 3300, 3500, 3700 },
			starThreshold = new int[] { 4950, 6600 },
			challengeTypes = new string[] { "normal", "normal", "normal" },
			targetAmtsNear = new int[] { 3, 3, 2 },
			targetAmtsMedium = new int[] { 2, 2, 2 },
			targetAmtsFar = new int[] { 1, 1, 2 },
			screenShotName = "screenshot_3_12"
		});
	}

	/// <summary>
	/// Returns the first entry whose level and stage both match, scanning in list order. (1, 3)
	/// gives the entry with passing points 400, 600 and 800. (4, 1) matches nothing and gets 1-1,
	/// so only the returned level and stage show a miss. It reads only the static list, though it
	/// is an instance method. The result is the shared entry itself, so writing to its arrays
	/// changes them for every later lookup.
	/// </summary>
	public LevelDetails getLevelInfo(int level, int stage){
		foreach (LevelDetails details in levels) {
			if(details.level == level && details.stage == stage) return details;
		}

		// Would throw ArgumentOutOfRangeException only if levels were empty, which the static
		// constructor's 32 entries rule out unless other code clears the list.
		return levels [0];
	}
}

// One stage of the story; every array is indexed by challenge (0 bronze, 1 silver, 2 gold).
public class LevelDetails{
	/// <summary>
	/// 1 to 3 in the table; getLevelInfo matches it together with stage.
	/// </summary>
	public int level;
	public int stage;
	/// <summary>
	/// Per challenge: -5 in every timed entry, otherwise 10, 8 and 6, or 12, 10 and 8.
	/// </summary>
	public int[] ballAmts;
	/// <summary>
	/// Per challenge: -1 in every untimed entry, 60, 50 and 40 in timed ones.
	/// </summary>
	public int[] timer;
	/// <summary>
	/// Bronze, silver and gold, always 200 apart within an entry.
	/// </summary>
	public int[] passingPoint;
	/// <summary>
	/// Holds only two values in every entry, 1.5 and 2 times the bronze passing point, so index 2
	/// is out of range.
	/// </summary>
	public int[] starThreshold;
	/// <summary>
	/// In the table this is normal, progressive, timeAttack, timedSkeeball or timedProgressive.
	/// </summary>
	public string[] challengeTypes;
	/// <summary>
	/// Together with the medium and far counts, this sums to 6 for every challenge of every entry.
	/// </summary>
	public int[] targetAmtsNear;
	public int[] targetAmtsMedium;
	public int[] targetAmtsFar;
	/// <summary>
	/// Every table entry sets this to screenshot_ followed by its level and stage. A LevelDetails
	/// made elsewhere keeps the constructor's empty string.
	/// </summary>
	public string screenShotName;

	/// <summary>
	/// Sets only level, stage and the screenshot name; every array stays null until an object
	/// initializer fills it, as FillLevelData does.
	/// </summary>
	public LevelDetails(int level, int stage){
		this.level = level;
		this.stage = stage;
		this.screenShotName = string.Empty;
	}
}
