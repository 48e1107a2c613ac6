/*
 * Concrete VideoTextureRendererAbstractBehaviour subclass that only adds an empty public
 * constructor.
 */
using UnityEngine;

namespace Vuforia
{
	public class VideoTextureRenderer : VideoTextureRendererAbstractBehaviour
	{
		public VideoTextureRenderer() {
		}
	}
}
