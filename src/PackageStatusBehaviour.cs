/*
 * Shows a picture set's purchase or download state by fading two icon widgets in or out, and sets
 * a cost label. SetStatus also stores the status in a public field for other code to read.
 */
using UnityEngine;


public class PackageStatusBehaviour : MonoBehaviour
{
	[SerializeField] UIWidget downloadableIcon;
	[SerializeField] UIWidget purchasableIcon;
	[SerializeField] UILabel costText;

	public DLC.PictureSetStatus packageStatus;

	public void SetStatus(DLC.PictureSet set)
	{
		packageStatus = set.Status;
		switch (set.Status)
		{
			case DLC.PictureSetStatus.NOT_PAID:
				downloadableIcon.alpha = 0;
				purchasableIcon.alpha = 1;
				break;
			case DLC.PictureSetStatus.NOT_DOWNLOADED:
				downloadableIcon.alpha = 1;
				purchasableIcon.alpha = 0;
				break;
			case DLC.PictureSetStatus.NOT_UNPACKED: // downloaded but not unpacked
			case DLC.PictureSetStatus.DOWNLOADING:
				downloadableIcon.alpha = 1;
				purchasableIcon.alpha = 0;
				break;
			case DLC.PictureSetStatus.AVAILABLE: // all statuses hide - free data
				downloadableIcon.alpha = 0;
				purchasableIcon.alpha = 0;
				break;
		}
		// This runs after the switch, so it overrides every case: with this flag both icons stay
		// hidden, even for an unpaid set.
		if (set.SuppressStatusPaid)
		{
			downloadableIcon.alpha = purchasableIcon.alpha = 0;
		}
	}
	public void SetCost(string costString)
	{
		costText.text = costString;
	}
}
