/*
 * Fills a sprite with a weighted sum of texture preparation progress and placing progress. The
 * split is 30/70 in cut-and-place mode and 0/100 in place-only mode, which Awake selects by
 * default.
 */
using UnityEngine;

public class ProgressReporterBehaviour : MonoBehaviour
{

	
	private float _cuttingWeight;
	
	private float _placingWeight;
	
	public UI2DSprite reporter;

	public enum Mode
	{
		CUT_N_PLACE = 1,
		PLACE
	}
	
	public Mode ReportingMode {
		set {
			if (value == Mode.CUT_N_PLACE) {
				_cuttingWeight = 0.3f;
				_placingWeight = 0.7f;
			} else if (value == Mode.PLACE) {
				_cuttingWeight = 0f;
				_placingWeight = 1f;
			}
		}
	}
	
	void Awake ()
	{
		ReportingMode = Mode.CUT_N_PLACE;
	}
	
	public void Refresh (float placingProgress)
	{
		// Example in cut-and-place mode: preparation 1 and placing 0.5 give 0.3 + 0.35 = 0.65.
		reporter.fillAmount = _cuttingWeight * TextureWizard.PreparationProgress + _placingWeight * placingProgress;
	}
	
	public void ShowMe ()
	{
		gameObject.SetActive (true);
	}
	
	public void HideMe ()
	{
		gameObject.SetActive (false);
	}
}
