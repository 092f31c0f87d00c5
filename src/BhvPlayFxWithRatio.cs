/*
 * Plays one of several effects chosen by a ratio. Launch selects the entry with the largest
 * threshold that does not exceed the ratio, stops the effect that was playing if it differs, and
 * plays the new one. IsPlaying reports on the effect chosen last.
 */
using UnityEngine;
using System;

/// <summary>
/// Behavior playing the effect that matches a ratio
/// </summary>
public class BhvPlayFxWithRatio : MonoBehaviour {

	[System.Serializable]
	public class RatioAndPlayFx
	{
		public float ratio;
		public PlayFx playFx;
	}

	//---------------------------------------------
	// Member variables
	//---------------------------------------------

	public RatioAndPlayFx[] arrayRatioPlayFx;
	/// <summary>
	/// Effect chosen by the last Launch call, or null if no threshold matched.
	/// </summary>
	private PlayFx _curPlayFx;

	//---------------------------------------------
	// Methods
	//---------------------------------------------

	public void Launch(float ratio)
	{
		PlayFx findPlayFx = this._FindPlayFxWithRatio(ratio);

		// The previous effect is stopped only when a different one is chosen; choosing the same
		// one just calls Play on it again.
		if (this._curPlayFx != findPlayFx && this._curPlayFx != null)
		{
			this._curPlayFx.Stop();
		}

		this._curPlayFx = findPlayFx;

		if (this._curPlayFx)
		{
			this._curPlayFx.Play();
		}
	}

	public bool IsPlaying()
	{
		if (this._curPlayFx)
		{
			return this._curPlayFx.IsPlaying();
		}

		return false;
	}

	/// <summary>
	/// Example: with thresholds 0, 0.5 and 1 and a ratio of 0.7, the 0.5 entry wins. A ratio below
	/// every threshold returns null. With equal thresholds the first entry is kept, and entries at
	/// or below -1 are never chosen.
	/// </summary>
	private PlayFx _FindPlayFxWithRatio(float ratio)
	{
		float bestRatio = -1f;
		PlayFx bestPlayFx = null;

		for (int i = 0; i < this.arrayRatioPlayFx.Length; i++)
		{
			if (this.arrayRatioPlayFx[i].ratio <= ratio && bestRatio < this.arrayRatioPlayFx[i].ratio)
			{
				bestRatio = this.arrayRatioPlayFx[i].ratio;
				bestPlayFx = this.arrayRatioPlayFx[i].playFx;
			}
		}

		return bestPlayFx;
	}
}
