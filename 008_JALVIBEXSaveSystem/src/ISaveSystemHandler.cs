namespace JALVIBEX.SaveSystem
{
	/// <summary>
	/// Implement your own save system for load and save
	/// </summary>
	public interface ISaveSystemHandler
	{
		/// <summary>
		/// When true, Initialise runs instead of the default setup, load and save on quit.
		/// </summary>
		bool UseOverrideSaveSystem { get; }

		void Initialise();
	}
}
