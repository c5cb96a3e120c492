using UnityEngine;

namespace Host
{
	/// <summary>
	/// The background scenes, one per BackgroundType, loaded additively by the mode: a perspective
	/// camera drifting with the mode camera and the primitive whose colour follows the play.
	/// </summary>
	public static class BackgroundScenes
	{
		public static void Register()
		{
			foreach (BackgroundType type in Build.Values<BackgroundType>())
				EngineHost.RegisterScene(type.ToString(), () => Background(type));
		}

		static void Background(BackgroundType type)
		{
			var cameraObject = Build.Obj("BackgroundCamera");
			cameraObject.transform.position = new Vector3(0f, 0f, -10f);
			Build.Add<Camera>(cameraObject).fieldOfView = 60f;
			Build.Add<CameraBackground>(cameraObject);

			var shape = Build.Obj(type.ToString());
			shape.transform.position = new Vector3(0f, 0f, 30f);
			Build.Add<MeshRenderer>(shape);
			var p = Build.Add<Primitive>(shape);
			p.defaultColor = new Color(0.2f, 0.2f, 0.3f, 1f);
			p.reactorExplosionColor = new Color(1f, 0.5f, 0f, 1f);
			p.quadronFryColor = new Color(1f, 0f, 0f, 1f);
			p.cyclosBirthColor = new Color(0.5f, 0.5f, 0.5f, 1f);
			p.cyclosWeaponColor = new Color(0f, 0.4f, 0.5f, 1f);
			p.detonatorBlastColor = new Color(1f, 1f, 0.3f, 1f);
			p.killColor = new Color(0.4f, 0.1f, 0.1f, 1f);
			p.collectColor = new Color(0.1f, 0.4f, 0.1f, 1f);
			p.scoreColors = new[] {
				new Color(0.2f, 0.3f, 0.6f, 1f),
				new Color(0.4f, 0.2f, 0.6f, 1f),
				new Color(0.6f, 0.2f, 0.3f, 1f),
				new Color(0.2f, 0.6f, 0.4f, 1f),
			};
			p.pointsToChangeColor = 500;
		}
	}
}
