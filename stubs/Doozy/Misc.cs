// Stand-in for the rest of Doozy UI the project names: the back button switch, and the namespaces it only imports.
namespace Doozy.Engine.UI.Input
{
	/// <summary>The back button: there is no back button input here, so Disable/Enable do nothing.</summary>
	public static class BackButton
	{
		public static void Disable() { }
		public static void Enable() { }
	}
}

// The project imports these namespaces without naming a type from them; each holds one empty class so that the namespace exists.
namespace Doozy.Engine.UI.Settings { public class UIPopupSettings { } }
namespace Doozy.Engine.Settings { public class DoozySettings { } }
namespace Doozy.Engine.Settings.Modules { public class ModuleSettings { } }
namespace Doozy.Engine.Extensions { public static class UnityExtensions { } }
namespace Doozy.Engine.Utils.ColorModels { public struct HSL { } }
