/// <summary>
/// Declares the Pause and Unpause calls that implementers provide so they can be halted and
/// resumed.
/// </summary>
public interface PauseableObserver
{
	void Pause();
	void Unpause();
}
