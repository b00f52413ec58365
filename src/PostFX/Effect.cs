using UnityEngine;

namespace PostFX
{
	/// <summary>
	/// A full-screen effect on the camera (CameraController.AddEffect adds it); Destroy takes it off.
	/// A plain stand-in for the renderer's post-processing: headless, it only marks the camera.
	/// </summary>
	public class Effect : MonoBehaviour
	{
		public void Destroy()
		{
			Destroy(this);
		}
	}
}
