/// <summary>
/// Contract for a feature that is set up by Init and reports IsActive.
/// </summary>
public interface IFeature {

	void Init ();

	bool IsActive { get; }
	
}
