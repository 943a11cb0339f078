/*
 * Dims and undims the leaderboard's canvas group, so the game panel can shade it while a child
 * panel is open.
 */
using UnityEngine;

public class UILeaderboard : MonoBehaviour {
	public CanvasGroup mainGroup;

	public void Dim() {
		TransformFunctions.instance.DimCanvasGroupAlpha (mainGroup);
	}

	public void UnDim() {
		TransformFunctions.instance.UndimCanvasGroupAlpha (mainGroup);
	}
}
