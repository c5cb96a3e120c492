/*
 * Registers four screen scenes with the engine host under fixed names. The confirmation, coupon
 * code and credits scenes go through ScreenCanvas, which adds a canvas under the scene's
 * persistent root and a full-screen backdrop of 85% opaque black. The fader builds its own canvas
 * with no backdrop. Each build adds its GUI controller to the canvas and stores labels and buttons
 * in the controller's fields.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	/// <summary>The scenes of the fader, confirmation, coupon code and credits screens.</summary>
	public static class ScreenScenes
	{
		public static void Register()
		{
			EngineHost.RegisterScene("007_Fader", BuildFader);
			EngineHost.RegisterScene("008_Confirmation", BuildConfirmation);
			EngineHost.RegisterScene("010_CouponCode", BuildCouponCode);
			EngineHost.RegisterScene("011_Credits", BuildCredits);
		}

		/// <summary>A screen canvas under a root that outlives the mode scenes' loads.</summary>
		static GameObject ScreenCanvas(string scene, string name)
		{
			var canvas = Build.Canvas(name, Build.PersistentRoot(scene));
			// The backdrop takes Screen.width and Screen.height as they are when the scene is
			// built.
			var backdrop = Build.Place(Build.Ui<Image>(name + "Backdrop", canvas.transform), 0f, 0f, Screen.width, Screen.height);
			backdrop.color = new Color(0f, 0f, 0f, 0.85f);
			return canvas;
		}

		static void BuildFader()
		{
			var canvas = Build.Canvas("Fader", Build.PersistentRoot("007_Fader"));
			// The flash image is not stored in any field; FaderGUIController is added to the same
			// canvas.
			Build.Place(Build.Ui<Image>("Flash", canvas.transform), 0f, 0f, Screen.width, Screen.height);
			Build.Add<FaderGUIController>(canvas);
		}

		static void BuildConfirmation()
		{
			var canvas = ScreenCanvas("008_Confirmation", "ConfirmationGUI");
			var confirmation = Build.Add<ConfirmationGUIController>(canvas);
			var t = canvas.transform;
			// All three questions share the position (0, 100); the controller holds their
			// GameObjects.
			confirmation.welcomeTutorialQuestion = Build.Place(Build.Label("WelcomeTutorialQuestion", t, "Welcome! Would you like to play the tutorial first?"), 0f, 100f).gameObject;
			confirmation.resetGameQuestion = Build.Place(Build.Label("ResetGameQuestion", t, "Reset the game? All scores and unlocked modes will be lost."), 0f, 100f).gameObject;
			confirmation.quitQuestion = Build.Place(Build.Label("QuitQuestion", t, "Quit this game?"), 0f, 100f).gameObject;
			Build.GameButton(GameButtonType.ConfirmationYes, t, "Yes", -150f, -100f);
			Build.GameButton(GameButtonType.ConfirmationNo, t, "No", 150f, -100f);
		}

		static void BuildCouponCode()
		{
			var canvas = ScreenCanvas("010_CouponCode", "CouponGUI");
			var coupon = Build.Add<CouponGUIController>(canvas);
			var t = canvas.transform;
			Build.Place(Build.Label("CouponHeader", t, "Enter your coupon code"), 0f, 300f);
			// The code label starts with no text, and the refused message starts inactive.
			coupon.codeText = Build.Place(Build.Label("CouponCode", t), 0f, 220f);
			coupon.refusedText = Build.Place(Build.Label("CouponRefused", t, "This code is not valid."), 0f, 160f).gameObject;
			coupon.refusedText.SetActive(false);
			// Keys sit at x = -270 + 60i: key 0 at -270 and key 9 at 270, each 50 wide with 10
			// between.
			for (int i = 0; i < 10; i++)
			{
				// c is a new variable each pass, so each listener sends its own digit. A lambda
				// capturing i would see the shared loop variable's final value of 10.
				string c = i.ToString();
				var key = Build.Place(Build.Button("CouponKey" + c, t), -270f + 60f * i, 40f, 50f, 50f);
				Build.Label("CouponKey" + c + "Label", key.transform, c);
				key.onClick.AddListener(() => coupon.typeCharacter(c));
			}
			var submit = Build.Place(Build.Button("CouponSubmit", t), 0f, -100f);
			Build.Label("CouponSubmitLabel", submit.transform, "Submit");
			submit.onClick.AddListener(coupon.submit);
			// Both back buttons use the OptionsBack type, and the explicit names "CouponBack" and
			// "CreditsBack" tell them apart.
			Build.GameButton(GameButtonType.OptionsBack, t, "Back", 0f, -300f, "CouponBack");
		}

		static void BuildCredits()
		{
			var canvas = ScreenCanvas("011_Credits", "CreditsGUI");
			// The credits controller gets no field set; the labels are only placed.
			Build.Add<CreditsGUIController>(canvas);
			var t = canvas.transform;
			Build.Place(Build.Label("CreditsHeader", t, "Credits"), 0f, 300f);
			Build.Place(Build.Label("CreditsText", t, "Thank you for playing!"), 0f, 100f);
			Build.GameButton(GameButtonType.OptionsBack, t, "Back", 0f, -300f, "CreditsBack");
		}
	}
}
