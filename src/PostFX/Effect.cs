using UnityEngine;

namespace PostFX
{
	/// <summary>
	/// A full-screen effect on the camera (CameraController.AddEffect adds it); Destroy takes it off.
	/// </summary>
	public class Effect : MonoBehaviour
	{
		public void Destroy()
		{
			Destroy(this);
		}
	}
}
