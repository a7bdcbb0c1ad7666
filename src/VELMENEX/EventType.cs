namespace VELMENEX
{
	/// <summary>
	/// Keys under which the SDK runs a request's callbacks.
	/// </summary>
	public enum EventType
	{
		Close,
		Reward,
		Complete,
	}
}
