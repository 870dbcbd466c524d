/*
 * Progression phases numbered from 1, and a static method taking phase, level and score.
 */
using UnityEngine;

public class GAStatistic {
	public enum PHASE {
		START = 1,
		COMPLETED,
		FAILED,
	}

	public static void LogProgression(PHASE phase, int level, int score) {
	}
}
