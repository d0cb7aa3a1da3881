// Stand-in for the Rewired input plug-in: the Rewired.ControllerExtensions namespace, which
// src/JeepMovement.cs imports and nothing calls into; a namespace needs a type to exist.
namespace Rewired.ControllerExtensions
{
	public static class ControllerExtensionMethods
	{
	}
}
