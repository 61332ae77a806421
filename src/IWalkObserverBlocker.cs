/// <summary>
/// Holds back the hero's next walk: BulbBoy waits while any registered blocker returns true and
/// drops the blockers that return false.
/// </summary>
public interface IWalkObserverBlocker
{
	bool Blocking();
}
