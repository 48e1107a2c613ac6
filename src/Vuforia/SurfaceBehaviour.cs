/*
 * Concrete SurfaceAbstractBehaviour subclass that only adds an empty public constructor.
 */
using UnityEngine;

namespace Vuforia
{
	public class SurfaceBehaviour : SurfaceAbstractBehaviour
	{
		public SurfaceBehaviour() {
		}
	}
}
