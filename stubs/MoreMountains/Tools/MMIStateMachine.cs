// Stand-in for MoreMountains Tools' MMIStateMachine: the interface the project's MMStateMachine<T> implements.
namespace MoreMountains.Tools
{
	public interface MMIStateMachine
	{
	}
}
