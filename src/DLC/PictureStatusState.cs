/*
 * Picture progress states with explicit codes, from UNDEFINED (-1) upward.
 */
namespace DLC {
	public enum PictureStatusState {
		UNDEFINED = -1,
		DEFAULT = 0, 
		STARTED = 1, 
		COMPLETED = 2, 
		RESTARTED = 3, 
		LOCKED = 4,
		NOT_COMPLETED = 5 };
}
