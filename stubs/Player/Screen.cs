// Stands in for the Unity player's display: what a user would see, as text. The UI layers' active views (back to
// front) with their texts, buttons, sliders, inputs and images, then the 3D objects under each tracked page.
using System.Collections.Generic;
using System.Text;
using Altetia.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

namespace NorlaRioPlayer
{
	internal static class ScreenPrinter
	{
		internal class Root
		{
			public string Header;
			public GameObject Object;
			public bool Is3D;
		}

		/** The active views, layers back to front, then the trackables the camera sees. */
		internal static List<Root> Roots()
		{
			List<Root> roots = new List<Root>();
			UIManager manager = Object.FindObjectOfType<UIManager>();
			if (manager != null)
			{
				List<UILayer> layers = new List<UILayer>();
				foreach (Transform child in manager.transform)
				{
					UILayer layer = child.GetComponent<UILayer>();
					if (layer != null)
					{
						layers.Add(layer);
					}
				}
				layers.Sort((a, b) => b.Depth.CompareTo(a.Depth));
				foreach (UILayer layer in layers)
				{
					AbstractUI view = layer.ActiveUI;
					if (view != null && view.gameObject.activeInHierarchy)
					{
						string id = layer.name.Substring(layer.name.LastIndexOf(' ') + 1);
						roots.Add(new Root { Header = id + ": " + view.GetType().Name, Object = view.gameObject });
					}
				}
			}
			foreach (TrackableBehaviour trackable in TrackerManager.Instance.GetStateManager().GetTrackableBehaviours())
			{
				if (trackable.CurrentStatus >= TrackableBehaviour.Status.DETECTED && trackable.gameObject.activeInHierarchy)
				{
					string header = "AR: " + trackable.TrackableName + " (" + trackable.CurrentStatus + ")";
					roots.Add(new Root { Header = header, Object = trackable.gameObject, Is3D = true });
				}
			}
			return roots;
		}

		/** The visible part of the printout (no sounds, addresses or exceptions). */
		internal static string Visible()
		{
			StringBuilder sb = new StringBuilder();
			foreach (Root root in Roots())
			{
				sb.Append(root.Header).Append('\n');
				foreach (Transform child in root.Object.transform)
				{
					if (root.Is3D)
					{
						Tree(child.gameObject, 1, sb);
					}
					else
					{
						Items(child.gameObject, null, sb);
					}
				}
			}
			return sb.Length == 0 ? "(nothing on screen)\n" : sb.ToString();
		}

		/** A view's items in hierarchy order, one a line; a button's label text is not printed again. */
		private static void Items(GameObject go, GameObject skip, StringBuilder sb)
		{
			if (!go.activeInHierarchy || Hidden(go))
			{
				return;
			}
			Button button = go.GetComponent<Button>();
			if (button != null)
			{
				skip = LabelText(go);
			}
			string item = go == skip && button == null ? null : Describe(go, button);
			if (item != null)
			{
				sb.Append("  ").Append(item).Append('\n');
			}
			foreach (Transform child in go.transform)
			{
				Items(child.gameObject, skip, sb);
			}
		}

		private static string Describe(GameObject go, Button button)
		{
			if (button != null)
			{
				return "[" + Label(button) + "]" + Toggle(go) + (button.IsInteractable() ? "" : " (disabled)");
			}
			Slider slider = go.GetComponent<Slider>();
			if (slider != null)
			{
				return Name(go) + " " + Mathf.RoundToInt(slider.normalizedValue * 100f) + "%";
			}
			InputField input = go.GetComponent<InputField>();
			if (input != null)
			{
				return "<input " + Name(go) + ": \"" + Escape(input.text) + "\">";
			}
			string text = Text(go);
			if (text != null)
			{
				return "\"" + Escape(text) + "\"";
			}
			Image image = go.GetComponent<Image>();
			if (image != null && image.isActiveAndEnabled && image.sprite != null && image.color.a > 0.001f)
			{
				return "<image: " + (image.sprite.name != "" ? image.sprite.name : image.sprite.texture.width + "x" + image.sprite.texture.height) + ">";
			}
			return null;
		}

		/** A 3D object by name (with its text, if any) and its active children, indented; one scaled to nothing is not seen. */
		private static void Tree(GameObject go, int depth, StringBuilder sb)
		{
			if (!Seen3D(go))
			{
				return;
			}
			sb.Append(' ', depth * 2).Append(Name(go));
			string text = Text(go);
			if (text != null)
			{
				sb.Append(" \"").Append(Escape(text)).Append('"');
			}
			sb.Append('\n');
			foreach (Transform child in go.transform)
			{
				Tree(child.gameObject, depth + 1, sb);
			}
		}

		/** The text of the first text below (or on) a button, else its own image's sprite name, else its GameObject name. */
		internal static string Label(Button button)
		{
			GameObject label = LabelText(button.gameObject);
			Image image = button.GetComponent<Image>();
			return label != null ? Text(label) : image != null && image.sprite != null ? image.sprite.name : Name(button.gameObject);
		}

		private static GameObject LabelText(GameObject go)
		{
			foreach (Graphic graphic in go.GetComponentsInChildren<Graphic>())
			{
				if (Text(graphic.gameObject) != null && !Hidden(graphic.gameObject))
				{
					return graphic.gameObject;
				}
			}
			return null;
		}

		/** The non-empty text of an enabled TMP or uGUI text on the GameObject, else null. */
		private static string Text(GameObject go)
		{
			foreach (Graphic graphic in go.GetComponents<Graphic>())
			{
				string text = graphic is TMP_Text ? ((TMP_Text)graphic).text : graphic is Text ? ((Text)graphic).text : null;
				if (graphic.isActiveAndEnabled && !string.IsNullOrWhiteSpace(text))
				{
					return text.Trim();
				}
			}
			return null;
		}

		/** " (on)" / " (off)" for a two-state control (a component with a bool IsOn), else "". */
		private static string Toggle(GameObject go)
		{
			foreach (Component c in go.GetComponents<Component>())
			{
				System.Reflection.PropertyInfo isOn = c.GetType().GetProperty("IsOn");
				if (isOn != null && isOn.PropertyType == typeof(bool))
				{
					return (bool)isOn.GetValue(c) ? " (on)" : " (off)";
				}
			}
			return "";
		}

		/** A 3D object that is active and not scaled to nothing (its parents are checked by the walk down to it). */
		internal static bool Seen3D(GameObject go)
		{
			return go.activeInHierarchy && go.transform.localScale != Vector3.zero;
		}

		/** Under a transparent canvas group: nothing of it shows. */
		private static bool Hidden(GameObject go)
		{
			CanvasGroup group = go.GetComponent<CanvasGroup>();
			return group != null && group.isActiveAndEnabled && group.alpha <= 0.001f;
		}

		/** The GameObject's name without the "(Clone)" that Instantiate adds. */
		internal static string Name(GameObject go)
		{
			return go.name.Replace("(Clone)", "").Trim();
		}

		private static string Escape(string text)
		{
			return text.Replace("\r", "").Replace("\n", "\\n");
		}
	}
}
