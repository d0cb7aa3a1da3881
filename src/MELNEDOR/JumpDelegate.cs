/*
 * Declares a parameterless void delegate named JumpDelegate in the MELNEDOR namespace.
 */
using UnityEngine;

namespace MELNEDOR
{
	public delegate void JumpDelegate();
}
