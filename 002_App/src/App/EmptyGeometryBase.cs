/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
using UnityEngine;
namespace App
{
	public class EmptyGeometryBase
	{
		public EmptyGeometryBase()
		{
		}
	}
}
