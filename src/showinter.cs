/*
 * Shows an interstitial ad unless the quizitadblock key exists, whatever its value.
 */
using UnityEngine;

public class showinter : MonoBehaviour {

	public void goshowads()
	{
		if (!PlayerPrefs.HasKey("quizitadblock"))
		{
			AdNetwork.ShowInterstitial();
		}
	}
}
