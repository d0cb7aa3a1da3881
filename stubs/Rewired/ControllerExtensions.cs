// Stand-in for the Rewired input plug-in: the Rewired.ControllerExtensions namespace, which src/JeepMovement.cs imports.
namespace Rewired.ControllerExtensions
{
	public static class ControllerExtensionMethods
	{
		public static bool IsKeyboard(this Controller controller)
		{
			return controller != null && controller.type == ControllerType.Keyboard;
		}
	}
}
