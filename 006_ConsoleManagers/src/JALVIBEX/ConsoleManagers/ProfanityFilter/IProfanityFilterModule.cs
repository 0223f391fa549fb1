/*
 * Module contract that takes one profanity request item and returns a bool.
 */
namespace JALVIBEX.ConsoleManagers.ProfanityFilter
{
	public interface IProfanityFilterModule : IModularModuleBase
	{
        bool DetectProfanityAsync(ProfanityFilterManager.ProfanityRequestItem a_ProfanityRequestItem);
	}
}
